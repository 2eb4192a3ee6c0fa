using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a entidade de pagamento do financeiro.
    /// </summary>
    public class Pagamento : DomainBaseRepository<Pagamento, IPagamentoRepository>
    {
        /// <summary>
        /// Código.
        /// </summary>
        public virtual int Oid { get; set; }
        /// <summary>
        /// Código do tipo.
        /// </summary>
        public virtual int OidTipo { get; set; }
        /// <summary>
        /// Código da situação.
        /// </summary>
        public virtual int OidSituacao { get; set; }
        /// <summary>
        /// Código da ação financeira.
        /// </summary>
        public virtual int OidAcaoFinanceira { get; set; }
        /// <summary>
        /// Código do documento.
        /// </summary>
        public virtual int OidDocumento { get; set; }
        /// <summary>
        /// Código da moeda.
        /// </summary>
        public virtual int OidMoeda { get; set; }
        /// <summary>
        /// Valor.
        /// </summary>
        public virtual decimal Valor { get; set; }
        /// <summary>
        /// Entidade de ação financeira.
        /// </summary>
        public virtual AcaoFinanceira AcaoFinanceira { get; set; }
        /// <summary>
        /// Entidade de conta a receber.
        /// </summary>
        public virtual ContaReceber ContaReceber { get; set; }
        /// <summary>
        /// Entidade de conta a pagar.
        /// </summary>
        public virtual ContaPagar ContaPagar { get; set; }
        /// <summary>
        /// Categoria tipo do pagamento.
        /// </summary>
        public virtual Categoria CategoriaTipo { get; set; }
        /// <summary>
        /// Tipo do pagamento.
        /// </summary>
        public virtual TipoDeDocumento Tipo { get; set; }

        /// <summary>
        /// Takes the next identifier from the sequence keyed by the class name only when Oid is 0,
        /// then saves and flushes at once.
        /// </summary>
        public override void SaveOrUpdate()
        {
            // A nonzero Oid is kept as is, so callers that preset an identifier bypass the
            // sequence entirely.
            Oid = Oid != 0 ? Oid : ControlaOID.Repository.ObterNovoOID(GetType().Name);
            // The flush that follows sends the insert before any dependent row references this one
            // by foreign key.
            base.SaveOrUpdate();
            //Evitar disparo de exception, por fk, caso o chamador não de flush
            Flush();
        }
    }
}
