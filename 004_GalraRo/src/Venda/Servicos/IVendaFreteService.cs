/*
 * Declares the WCF service contract for sale freight. It has two parameterless bool checks, a
 * calculation and a pending check. Every operation declares GenericFaultException as its typed
 * fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Entidades.Venda.Orcamento;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("VendaFreteService")]
    [ServiceContract]
    public interface IVendaFreteService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool VerificarConfiguracoesDosParametrosCalculoDoFrete();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ExisteFretePorTransportadoraEFaixaDeValor();

        /// <summary>
        /// Returns the VendaFrete entity type directly rather than a contract, so WCF must be able
        /// to serialize that type for the reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        VendaFrete CalcularFreteAutomaticamente(string filial, int codigoCliente, string tipoTransportadora, double valorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool PendenciaVendaFrete(string filial, int codigoCliente, string tipoTransportadora, double valorOrcamento, double valorFrete);
    }
}
