using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts.Integracao;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// An item of an entry invoice sent to an integration (Transform of ItemNotaFiscalEntrada), with the
    /// sale orders that the item's purchase order serves.
    /// </summary>
    public class ItemNotaFiscalEntradaIntegracaoContract : ContractBase
    {
        public int Id { get; set; }
        public ProdutoItemNotaFiscalEntradaIntegracaoContract Produto { get; set; }
        public string UnidadeMedida { get; set; }
        public IList<LoteItemIntegracaoContract> Lotes { get; set; }
        public string Codigo { get; set; }
        public string CodigoProduto { get; set; }
        public decimal Quantidade { get; set; }
        public double Preco { get; set; }
        public IList<PedidoVendaItemNotaEntradaIntegracaoContract> PedidoVendaRelacionado { get; set; } = new List<PedidoVendaItemNotaEntradaIntegracaoContract>();
    }
}
