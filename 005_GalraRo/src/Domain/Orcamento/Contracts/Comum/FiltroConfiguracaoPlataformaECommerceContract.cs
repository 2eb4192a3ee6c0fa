/*
 * Filter fields for looking up e-commerce platform configuration by platform id, integrator market
 * code or ERP market id.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    public class FiltroConfiguracaoPlataformaECommerceContract
    {
        public int OidPlataforma { get; set; }
        public string CodigoMercadoIntegrador { get; set; }
        public int IdMercadoERP { get; set; }
    }
}
