using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Produto.Contratos.Lote
{
    /// <summary>
    /// Stock lot of a product in a branch, with quantities and validity.
    /// </summary>
    public class LoteProdutoConsultaContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Kept even while ControleValidade is null, so the date returns once control is set.
        /// </summary>
        private DateTime? _validade;

        /// <summary>
        /// Código da Filial
        /// </summary>
        [Map("Filial.Codigo")]
        public string CodigoFilial { get; set; }

        /// <summary>
        /// Descrição do Lote
        /// </summary>
        [Map("Nome")]
        public string Lote { get; set; }

        /// <summary>
        /// Quantidade Bloqueada para Venda no Estoque
        /// </summary>
        public double QuantidadeBloqueadoVenda { get; set; }

        /// <summary>
        /// Quantidade Disponivel para Venda do Estoque
        /// </summary>
        public double QuantidadeDisponivelVenda { get; set; }

        /// <summary>
        /// Quantidade Reservada do Lote
        /// </summary>
        public double QuantidadeReservaLote { get; set; }

        /// <summary>
        /// Quantidade de Saída do Lote
        /// </summary>
        public double QuantidadeSaidaLote { get; set; }

        /// <summary>
        /// Validade do Lote
        /// </summary>
        public DateTime? Validade
        {
            get
            {
                // Null whenever ControleValidade has no value, even when a date was assigned.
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
                // True when there is no validity, which includes lots without ControleValidade,
                // and also when the date is today or earlier. It is false only for a date after
                // today on the local clock.
                return (Validade.HasValue && Validade.Value.Date > DateTime.Now.Date) ? false : true;
            }
        }

        /// <summary>
        /// Situação do Lote
        /// </summary>
        public string Situacao { get; set; }
    }
}
