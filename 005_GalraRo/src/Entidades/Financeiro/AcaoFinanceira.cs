using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a entidade de ação financeira do financeiro.
    /// </summary>
    public class AcaoFinanceira : DomainBaseRepository<AcaoFinanceira, IAcaoFinanceiraRepository>
    {
        #region Propriedades

        /// <summary>
        /// Código.
        /// </summary>
        public virtual int Oid { get; set; }

        /// <summary>
        /// Código do Ato financeiro.
        /// </summary>
        public virtual int OidAtoFinanceiro { get; set; }

        /// <summary>
        /// Código da conta bancária.
        /// </summary>
        public virtual int OidConta { get; set; }

        /// <summary>
        /// Entidade de ato financeiro.
        /// </summary>
        public virtual AtoFinanceiro AtoFinanceiro { get; set; }

        /// <summary>
        /// Entidade de conta a receber.
        /// </summary>
        public virtual ContaReceber ContaReceber { get; set; }

        /// <summary>
        /// Entidade de conta a pagar.
        /// </summary>
        public virtual ContaPagar ContaPagar { get; set; }
        #endregion

        /// <summary>
        /// Same pattern as the other financial entities: allocate an Oid only when it is 0, save,
        /// then flush immediately.
        /// </summary>
        public override void SaveOrUpdate()
        {
            // The sequence is keyed by GetType().Name, so a proxy or subclass type name would
            // select a different key.
            Oid = Oid != 0 ? Oid : ControlaOID.Repository.ObterNovoOID(GetType().Name);
            base.SaveOrUpdate();
            //Evitar disparo de exception, por fk, caso o chamador não de flush
            Flush();
        }
    }
}
