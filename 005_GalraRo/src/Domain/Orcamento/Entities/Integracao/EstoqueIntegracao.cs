using System;
using GalraRo.Spring.Data;
using GalraRo.Repositorios.Integracao;
using Spring.Transaction.Interceptor;
using System.Data;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Stock snapshot per integration type, branch, deposit and product. It holds the external and
    /// internal quantities side by side.
    /// </summary>
    public class EstoqueIntegracao : DomainBaseRepository<EstoqueIntegracao, IEstoqueIntegracaoRepository>
    {
        /// <summary>
        /// Identificação única interna
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Código identificador do plugin com que integra
        /// </summary>
        public virtual int OidTipoIntegracao { get; set; }

        /// <summary>
        /// Filial
        /// </summary>
        public virtual int OidFilial { get; set; }

        /// <summary>
        /// Código do Depósito
        /// </summary>
        public virtual string CodigoDeposito { get; set; }

        /// <summary>
        /// Código do Produto
        /// </summary>
        public virtual string CodigoProduto { get; set; }

        /// <summary>
        /// Quantidade disponível na integração externa
        /// </summary>
        public virtual decimal QuantidadeExterna { get; set; }

        /// <summary>
        /// Quantidade disponível interna
        /// </summary>
        public virtual decimal QuantidadeInterna { get; set; }

        /// <summary>
        /// Data que atualizou internamente
        /// </summary>
        public virtual DateTime? DataAtualizacaoInterna { get; set; }

        /// <summary>
        /// Data que foi atualizado o registro e já gerado estoque
        /// </summary>
        public virtual DateTime? DataAtualizacaoExterna { get; set; }

        /// <summary>
        /// The transaction runs at ReadUncommitted, so data read inside it may include uncommitted
        /// changes from other transactions.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public virtual bool Gravar()
        {
            // Unlike the other entities, this save is not followed by Flush here.
            base.SaveOrUpdate();

            // Returns true only once Id has been assigned a positive value. A new row whose id is
            // not yet generated yields false.
            return Id > 0;
        }
    }
}
