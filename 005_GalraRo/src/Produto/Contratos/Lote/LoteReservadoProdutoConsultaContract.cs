/*
 * Describes one reserved lot row in a product query: order, filiais, seller, quantities and sale
 * situation, plus derived values. Caixas and CaixasReservado turn quantities into boxes, using the
 * stock minimum sale quantity first and the product one as fallback. Validade is hidden unless
 * ControleValidade is set, and LoteVencido depends on it, so a lot with no tracked validity reads
 * as expired.
 */
using System;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Enums;

namespace GalraRo.Produto.Contratos.Lote
{
    public class LoteReservadoProdutoConsultaContract : GalraRo.Core.ContractBase
    {
        private DateTime? _validade;

        public double Caixas
        {
            get
            {
                // Example: Quantidade 24 with a stock minimum of 6 gives 4. A stock minimum of 0
                // with a product minimum of 12 gives 2. When neither minimum is positive, the
                // result is 1, not the quantity.
                return this.QuantidadeMinimaVendaEstoque > 0 ? Quantidade.ToDouble() / this.QuantidadeMinimaVendaEstoque : QuantidadeMinimaVendaProduto > 0 ? Quantidade.ToDouble() / this.QuantidadeMinimaVendaProduto : 1;

            }
        }

        public double CaixasReservado
        {
            get
            {
                // Uses the same fallback as Caixas, but over Reservado, which is already a double.
                return this.QuantidadeMinimaVendaEstoque > 0 ? this.Reservado / this.QuantidadeMinimaVendaEstoque : QuantidadeMinimaVendaProduto > 0 ? this.Reservado / this.QuantidadeMinimaVendaProduto : 1;

            }
        }

        public virtual string DescricaoSituacao
        {
            // Looks up the description by the enum member name of Situacao.
            get { return EnumHelper.GetItemDescription(typeof(SituacaoVenda), this.Situacao.ToString()); }
        }

        /// <summary>
        /// Código da Filial
        /// </summary>
        public string Filial { get; set; }

        /// <summary>
        /// Código da Filial
        /// </summary>
        public string FilialRetirada { get; set; }

        /// <summary>
        /// Código da Filial
        /// </summary>
        public string FilialTransferencia { get; set; }

        /// <summary>
        /// Descrição do Lote
        /// </summary>
        public string Lote { get; set; }

        /// <summary>
        /// Pedido
        /// </summary>
        public int Pedido { get; set; }

        public decimal Quantidade { get; set; }

        public double QuantidadeMinimaVendaEstoque { get; set; }

        public double QuantidadeMinimaVendaProduto { get; set; }


        public double Reservado { get; set; }

        public SituacaoVenda Situacao { get; set; }

        /// <summary>
        /// Validade do Lote
        /// </summary>
        public DateTime? Validade
        {
            get
            {
                // When ControleValidade is null, the stored date is ignored and null is returned,
                // though the setter still stores it.
                return ControleValidade.HasValue ? this._validade : default(DateTime?)
                ;
            }
            set { _validade = value; }
        }
        /// <summary>
        /// Controla validade Produto
        /// </summary>
        public int? ControleValidade { get; set; }

        /// <summary>
        /// Indica se o Lote tem Validade Vencida ou não
        /// </summary>
        public bool LoteVencido
        {
            get
            {
                // True when Validade is null or falls today or earlier; only a date strictly after
                // today counts as not expired.
                return (Validade.HasValue && Validade.Value.Date > DateTime.Now.Date) ? false : true;
            }
        }

        public string Vendedor { get; set; }
    }
}
