/*
 * Declares a WCF contract, tagged "TipoPesquisaService" and placed in the GalraRo.Venda.Servicos
 * namespace, whose parameterless Listar returns TipoPesquisaContract items.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Venda.Contratos.Orcamento;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("TipoPesquisaService")]
    [ServiceContract]
    public interface ITipoPesquisaService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TipoPesquisaContract> Listar();
    }
}
