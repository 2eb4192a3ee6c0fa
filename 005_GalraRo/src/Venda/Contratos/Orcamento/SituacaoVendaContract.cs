/*
 * String code and description pair for a sale status.
 */
namespace GalraRo.Venda.Contratos.Orcamento
{
    using GalraRo.Core;

    public class SituacaoVendaContract : ContractBase
    {
        public string Codigo { get; set; }

        public string Descricao { get; set; }
    }
}
