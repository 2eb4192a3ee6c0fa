/*
 * Exposes the batch add as a WCF service. Callers send an identifier string, a product list and a
 * SistemaMU value and get back ItensTotaisOrcamentoContract, with GenericFaultException declared
 * for failures. Ping returns a string.
 */
using GalraRo.Infrastructure.CC.Core;
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using System.ServiceModel;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensWrapperUseCase
{
    [ObjectMap("AdicionarItensWrapper")]
    [ServiceContract]
    public interface IAdicionarItensWrapper
    {
        /// <summary>
        /// The false default for definirPreco is filled in by the C# compiler only for callers
        /// using this interface. A client built from service metadata sets it explicitly.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItensTotaisOrcamentoContract Executar(string identificadorOrcamento, IList<CriarItemOrcamentoContract> produtos, SistemaMU sistema, bool definirPreco = false);
        [OperationContract]
        string Ping();
    }

}
