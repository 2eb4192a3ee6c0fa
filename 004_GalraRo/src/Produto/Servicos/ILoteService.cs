/*
 * Declares the WCF service contract for product lots. One operation lists a product's lots and
 * another lists its reserved lots. Both take the same filter contract and declare
 * GenericFaultException.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Produto.Contratos.Lote;
using System.ServiceModel;

namespace GalraRo.Produto.Servicos
{
    [ServiceContract]
    [ObjectMap("LoteService")]
    public interface ILoteService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ListarLotesProdutoContract ListarLotesProduto(FiltrosListarLotesProdutoConsultaContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ListarLotesReservadosProdutoContract ListarLotesReservados(FiltrosListarLotesProdutoConsultaContract filtros);
    }
}
