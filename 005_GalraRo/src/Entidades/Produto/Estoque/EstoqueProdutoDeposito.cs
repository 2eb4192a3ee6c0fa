/*
 * Maps one product's stock in one deposit of one branch: quantity, strategic stock, entry price,
 * cost balance and opening balance. Identity in Equals and GetHashCode comes from the product code
 * plus the branch and deposit code strings, not from Id. Saving always flushes right after the
 * base save.
 */
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Produto.Estoque
{
    public class EstoqueProdutoDeposito : DomainBaseRepository<EstoqueProdutoDeposito, IEstoqueProdutoDepositoRepository>
    {
        public virtual int Id { get; set; }

        public virtual GalraRo.Entidades.Produto.Produto Produto { get; set; }
        
        public virtual Deposito Deposito { get; set; }        
        
        public virtual Filial Filial { get; set; }

        public virtual string CodigoDeposito { get; set; }

        public virtual string CodigoFilial { get; set; }

        public virtual double Quantidade { get; set; }

        public virtual double EstoqueEstrategico { get; set; }

        public virtual double PrecoEntrada { get; set; }

        public virtual double SaldoCusto { get; set; }

        public virtual double SaldoInicial { get; set; }
        
        /// <summary>
        /// Two records are equal when their hash codes match, so equality follows product code,
        /// CodigoFilial and CodigoDeposito; obj must not be null.
        /// </summary>
        public override bool Equals(object obj)
        {
            return GetHashCode() == obj.GetHashCode();
        }

        public override int GetHashCode()
        {
            // Starts from the runtime type and folds in each key with multiply-by-397-then-XOR.
            // Produto, CodigoFilial and CodigoDeposito must be non-null or this throws.
            int hashCode = GetType().GetHashCode();
            hashCode = (hashCode*397) ^ Produto.Codigo.GetHashCode();
            hashCode = (hashCode*397) ^ CodigoFilial.GetHashCode();
            hashCode = (hashCode*397) ^ CodigoDeposito.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Calls SaveOrUpdate through the DomainBaseGeneric view of this entity, with int as the
        /// key type.
        /// </summary>
        public virtual void Salvar()
        {
            ((DomainBaseGeneric<EstoqueProdutoDeposito, IEstoqueProdutoDepositoRepository, int>)this).SaveOrUpdate();
        }

        public override void SaveOrUpdate()
        {
            base.SaveOrUpdate();

            // Flush runs right after the base save, so the pending change is pushed at once rather
            // than left queued.
            Flush();
        }
    }
}
