/*
 * Load item sent as integration JSON, carrying order and product identifiers, price, quantity,
 * weight, delivery type, destination, lots, carrier, pickup branch and order data. JsonIgnore
 * hides the branch code, the order item, the decimal quantity and the row counters.
 */
using GalraRo.Core;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public partial class ItemCargaIntegracaoContract : ITransformable
    {
        
        /// <summary>
        /// Backing field for QuantidadeEmDecimal; Quantidade is a separate auto-property.
        /// </summary>
        private decimal _quantidadeEmDecimal;

        public int NumeroPedido { get; set; }
        [JsonIgnore]
        public string CodigoFilial { get; set; }
        [JsonIgnore]
        public int ItemPedido { get; set; }
        public int CodigoItem { get; set; }
        public string CodigoProduto { get; set; }
        public string ReferenciaProduto { get; set; }
        public double Preco { get; set; }
        public double Quantidade { get; set; }
        public double Peso { get; set; }
        public int NumeroCarga { get; set; }
        public string TipoEntrega { get; set; }
        public string Encomenda { get; set; }
        public string DestinoRoteirizador { get; set; }
        public IList<LoteItemIntegracaoContract> Lotes { get; set; }
        public TransportadoraPedidoVendaIntegracaoContract Transportadora { get; set; }
        public FilialIntegracaoContract FilialRetirada { get; set; }
        public PedidoItemCargaIntegracaoContract Pedido { get; set; }

        [JsonIgnore]
        public decimal QuantidadeEmDecimal
        {
            get => _quantidadeEmDecimal;
            set
            {
                _quantidadeEmDecimal = value;
                // Only a positive decimal copies into Quantidade. Setting 2.5m makes it 2.5, while
                // 0 or a negative value leaves the old value in place, and setting Quantidade
                // directly never changes the decimal.
                if (_quantidadeEmDecimal > 0m)
                    Quantidade = (double)_quantidadeEmDecimal;
            }
        }

        [JsonIgnore]
        public int RowsCount { get; set; }
        [JsonIgnore]
        public long RowNumber { get; set; }

        public virtual bool Transforming { get; set; }
    }
}
