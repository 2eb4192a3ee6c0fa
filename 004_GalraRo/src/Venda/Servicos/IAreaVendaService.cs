/*
 * Declares a WCF contract, tagged "AreaVendaService", whose single operation ObterAreaVenda takes
 * a FiltroAreaVendaContract and returns an int.
 */
using GalraRo.Core;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.AreaVenda;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ServiceContract]
    [ObjectMap("AreaVendaService")]
    public interface IAreaVendaService
    {
        [OperationContract]
        int ObterAreaVenda(FiltroAreaVendaContract filtro);
    }
}
