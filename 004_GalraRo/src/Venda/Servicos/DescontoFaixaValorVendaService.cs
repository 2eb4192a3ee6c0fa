/*
 * Exposes the discount-by-value-range service as a per-call WCF endpoint.
 */
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class DescontoFaixaValorVendaService : IDescontoFaixaValorVendaService
    {
    }
}
