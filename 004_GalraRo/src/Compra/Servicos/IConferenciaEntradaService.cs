/*
 * Declares the WCF contract for checking received goods against incoming invoices, either for a
 * whole conference request or per invoice and product. Each operation declares
 * GenericFaultException as its fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Integracao.Contratos;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Compra.Servicos
{
    [ObjectMap("ConferenciaEntradaService")]
    [ServiceContract]
    public interface IConferenciaEntradaService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int ConferenciaEntrada(ConferenciaEntradaContract conferenciaEntrada);

        /// <summary>
        /// Returns a List&lt;int&gt;, where ConferenciaEntrada returns a single int.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        List<int> ConferenciaEntradaPorNotaEProduto(ConferenciaEntradaPorNotaEProdutoContract conferenciaEntrada);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool TratarNotaTotalmenteConferida(int numeroOrdemNota);

        /// <summary>
        /// Takes the entity ItemNotaFiscalEntrada rather than a contract, so that type must be
        /// serializable by WCF. The checked quantity is a double, while the quantity already
        /// checked for the lot is a decimal.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int RegistrarConferencia(ItemNotaFiscalEntrada itemNF, double quantidadeConferida, string codigoLote, decimal quantidadeJaConferidoLote);
    }
}
