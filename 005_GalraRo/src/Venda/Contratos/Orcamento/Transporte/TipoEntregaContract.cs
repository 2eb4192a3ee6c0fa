/*
 * String code and description pair for a delivery type.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;

    public class TipoEntregaContract : ContractBase
    {
        public string Codigo { get; set; }

        public string Descricao { get; set; }
    }
}
