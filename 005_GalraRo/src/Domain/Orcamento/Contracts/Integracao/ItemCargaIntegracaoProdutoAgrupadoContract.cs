using GalraRo.Comum.JsonConverters;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    /// <summary>
    /// One order item in a grouped load, as sent to the router. It holds price, quantity, weight,
    /// lots, carrier, pickup branch and order data. The properties marked JsonIgnore stay out of
    /// serialized payloads.
    /// </summary>
    public class ItemCargaIntegracaoProdutoAgrupadoContract
    {
        /// <summary>
        /// Backing field for QuantidadeEmDecimal, which pushes positive values into Quantidade.
        /// </summary>
        private decimal _quantidadeEmDecimal;

        public int NumeroPedido { get; set; }
        [JsonIgnore]
        public int CodigoItem { get; set; }
        public string CodigoProduto { get; set; }
        public string ReferenciaProduto { get; set; }
        public double Preco { get; set; }
        /// <summary>
        /// This is the quantity that goes into the JSON. It may be set directly or through
        /// QuantidadeEmDecimal.
        /// </summary>
        public double Quantidade { get; set; }
        public double Peso { get; set; }
        public int NumeroCarga { get; set; }
        public string TipoEntrega { get; set; }
        public string Encomenda { get; set; }
        public string DestinoRoteirizador { get; set; }
        [JsonIgnore]
        public string CodigoFilial { get; set; }
        [JsonIgnore]
        public int ItemPedido { get; set; }

        public IList<LoteItemIntegracaoContract> Lotes { get; set; }
        public TransportadoraPedidoVendaIntegracaoContract Transportadora { get; set; }
        public FilialIntegracaoContract FilialRetirada { get; set; }
        public PedidoItemCargaIntegracaoContract Pedido { get; set; }
        /// <summary>
        /// The setter always stores the value, but copies it into Quantidade only when it is above
        /// zero. For example, setting 2.5m makes Quantidade 2.5. Setting 0 or a negative value
        /// leaves Quantidade at its previous value.
        /// </summary>
        [JsonIgnore]
        public decimal QuantidadeEmDecimal
        {
            get => _quantidadeEmDecimal;
            set
            {
                _quantidadeEmDecimal = value;
                if (_quantidadeEmDecimal > 0)
                    Quantidade = (double)_quantidadeEmDecimal;
            }
        }

        [JsonIgnore]
        public int RowsCount { get; set; }
        [JsonIgnore]
        public long RowNumber { get; set; }
    }
}
