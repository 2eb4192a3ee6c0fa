/*
 * Pairs one PageMessage page of OrcamentoListaContract rows with a nullable total,
 * ValorTotalOrcamentos.
 */
namespace GalraRo.Venda.Contratos.Orcamento
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;

    public class ListaOrcamentoContract : ContractBase
    {
        public double? ValorTotalOrcamentos { get; set; }

        public PageMessage<OrcamentoListaContract> PageMessage { get; set; }
    }
}
