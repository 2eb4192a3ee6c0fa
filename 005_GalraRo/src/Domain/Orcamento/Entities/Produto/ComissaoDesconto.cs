/*
 * Persisted row of four double percentages plus a clasprod string. Equals and GetHashCode treat
 * two rows as the same when percdescontoinicial, percdescontofinal and clasprod match, whatever
 * percdesconto and perccomissao hold.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class ComissaoDesconto : DomainBaseRepository<ComissaoDesconto, IComissaoDescontoRepository>
    {
        public virtual double percdesconto { get; set; }
        public virtual double percdescontofinal { get; set; }
        public virtual double percdescontoinicial { get; set; }
        public virtual double perccomissao { get; set; }//comissao
        public virtual string clasprod { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            ComissaoDesconto p = obj as ComissaoDesconto;

            if ((object)p == null)
                return false;

            // The doubles are compared with ==, so they must match exactly. For example, 0.1 and
            // 0.1000001 are different keys. clasprod uses ordinal string equality.
            if (percdescontoinicial == p.percdescontoinicial &&
             percdescontofinal == p.percdescontofinal &&
             clasprod == p.clasprod)

                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Starts from the type's hash, then folds in the same three fields Equals compares by
            // multiplying by 397 and XOR-ing at each step. Equal rows therefore hash alike, and
            // int overflow simply wraps.
            int hash = GetType().GetHashCode();
            hash = (hash * 397) ^ percdescontoinicial.GetHashCode();
            hash = (hash * 397) ^ percdescontofinal.GetHashCode();
            hash = (hash * 397) ^ clasprod.GetHashCode();
            return hash;
        }
    }
}
