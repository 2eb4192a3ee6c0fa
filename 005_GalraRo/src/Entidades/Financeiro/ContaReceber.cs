using System;
using GalraRo.Comum;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Financeiro;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a entidade de Conta a receber.
    /// </summary>
    public class ContaReceber : DocumentoOrigemBase<ContaReceber, IContaReceberRepository>
    {
        #region Propriedades

        /// <summary>
        /// Código do Documento de Origem.
        /// </summary>
        public virtual int OidDocumentoOrigem { get; set; }

        /// <summary>
        /// Instância do bordero a receber.
        /// </summary>
        public virtual BorderoAReceber BorderoAReceber { get; set; }

        /// <summary>
        /// Instância da Categoria de Tipo de vencimento.
        /// </summary>
        public virtual Categoria TipoVencimento { get; set; }

        /// <summary>
        /// Data da concretização do pagamento.
        /// </summary>
        public virtual DateTime? DataPagamento { get; set; }

        /// <summary>
        /// Data que o pagamento deverá ser efetuado.
        /// </summary>
        public virtual DateTime DataVencimento { get; set; }

        /// <summary>
        /// Valor com que o titulo a receber foi quitado.
        /// </summary>
        public virtual decimal ValorPago { get; set; }

        /// <summary>
        /// Relação com a nota de crédito do orçamento.
        /// </summary>
        public virtual RelacionaNotaCreditoOrcamento RelacionaNotaCreditoOrcamento { get; set; }

        /// <summary>
        /// Código do bordero associado.
        /// </summary>
        public virtual int OidBorderoAReceber { get; set; }
        /// <summary>
        /// Código da conta de cobrança associada.
        /// </summary>
        public virtual int OidContaCobranca { get; set; }
        /// <summary>
        /// Código do tipo de cobrança associada.
        /// </summary>
        public virtual int OidTipoCobranca { get; set; }
        /// <summary>
        /// Código do portador associado.
        /// </summary>
        public virtual int OidPortador { get; set; }
        /// <summary>
        /// Código do tipo de vencimento.
        /// </summary>
        public virtual int OidTipoVencimento { get; set; }

        /// <summary>
        /// Código da situação da previsão.
        /// </summary>
        public virtual int CodigoSituacaoPrevisao { get; set; }

        /// <summary>
        /// Valor pendente que depende da situação da previsão e do valor pago.
        /// </summary>
        public virtual decimal ValorPendente { get; set; }

        /// <summary>
        /// Nota fiscal de entrada de devolução.
        /// </summary>
        public virtual string NotaFiscalEntradaDevolucao { get; set; }

        /// <summary>
        /// Número do pedido cancelado.
        /// </summary>
        public virtual int NumeroPedidoCancelado { get; set; }

        /// <summary>
        /// Situação da previsão.
        /// </summary>
        public virtual SituacaoPrevisao SituacaoPrevisao { get; set; }

        /// <summary>
        /// Código de barra.
        /// </summary>
        public virtual string CodigoDeBarra { get; set; }

        /// <summary>
        /// Programação da conta a receber.
        /// </summary>
        public virtual DateTime? Programacao { get; set; }

        #endregion

        #region Métodos
        /// <summary>
        /// Receivables default CID to 153 when it is 7 or less, before the base floors are applied.
        /// </summary>
        protected override void TratarColunasAntesDeSalvar()
        {
            if (CID <= 7)
                CID = 153;
            // The base raises the shared document codes to 7 and replaces a null series with
            // empty.
            base.TratarColunasAntesDeSalvar();
            // A null barcode becomes an empty string.
            CodigoDeBarra = CodigoDeBarra ?? string.Empty;

            // Every receivable reference code below 7 is raised to 7, so nothing is saved with 0.
            if (OidBorderoAReceber < 7)
                OidBorderoAReceber = 7;

            if (OidContaCobranca < 7)
                OidContaCobranca = 7;

            if (OidTipoCobranca < 7)
                OidTipoCobranca = 7;

            if (OidPortador < 7)
                OidPortador = 7;

            if (OidTipoVencimento < 7)
                OidTipoVencimento = 7;

            if (OidDocumentoOrigem < 7)
                OidDocumentoOrigem = 7;
        }
        #endregion
    }
}
