/*
 * WCF contract with one operation that takes the orçamento identifier and returns its items
 * wrapped in ListarItensOrcamentoContract, with GenericFaultException as the fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Venda.Contratos.Orcamento.ItemOrcamento;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("ItemOrcamentoService")]
    [ServiceContract]
    public interface IItemOrcamentoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ListarItensOrcamentoContract ListarItensOrcamento(string identificadorOrcamento);
    }
}
