using System;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Entidade que relaciona a nota de crédito ao orçamento.
    /// </summary>
    public class RelacionaNotaCreditoOrcamento : DomainBaseRepository<RelacionaNotaCreditoOrcamento, IRelacionaNotaCreditoOrcamentoRepository>
    {

        /// <summary>
        /// Codigo do Documento de origem do orçamento.
        /// </summary>
        public virtual int Id { get; set; }
        
        /// <summary>
        /// Data
        /// </summary>
        public virtual DateTime Data { get; set; }

        /// <summary>
        /// Data de impressão.
        /// </summary>
        public virtual DateTime? DataImpressao { get; set; }

        
        /// <summary>
        /// Número de vias.
        /// </summary>
        public virtual int? NumeroVias { get; set; }

        /// <summary>
        /// Código do vendedor.
        /// </summary>
        public virtual string CodigoVendedor { get; set; }

        /// <summary>
        /// Valor do crédito.
        /// </summary>
        public virtual double? ValorCredito { get; set; }

        /// <summary>
        /// Códgio da nota de crédito.
        /// </summary>
        public virtual int OidNotaCredito { get; set; }

        /// <summary>
        /// Número do pedido.
        /// </summary>
        public virtual int? NumPed { get; set; }

        /// <summary>
        /// Desconto máximo.
        /// </summary>
        public virtual double? DescontoMaximo { get; set; }
    }
}
