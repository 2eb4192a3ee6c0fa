/*
 * Declares the WCF contract for searching and saving follow-up records. Both operations declare
 * GenericFaultException as a fault, and the save reports its outcome as a bool.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("AcompanhamentoService")]
    [ServiceContract]
    public interface IAcompanhamentoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IEnumerable<AcompanhamentoContract> PesquisarAcompanhamento(PesquisarAcompanhamentoContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool SalvarAcompanhamento(SalvarAcompanhamentoContract salvarAcompanhamento);
    }
}
