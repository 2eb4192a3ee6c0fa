/*
 * Exposes WCF operations for e-commerce product data. One is a paged listing filtered by platform
 * oid, product ids and codes, and an optional update date. The other applies an update contract
 * and returns a string Result.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Web;
using System;
using System.ServiceModel;

namespace GalraRo.Application.Orcamento.Interfaces.Produto
{
    [ObjectMap("ProdutoECommerceService")]
    [ServiceContract]
    public interface IProdutoECommerceService
    {        
        /// <summary>
        /// dataAtualizacao may be null. The false default for considerarDesativados applies only to
        /// C# callers compiled against this interface; metadata-generated clients send the value
        /// they set.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<PageMessage<ProdutoECommerceContract>> Listar(int oidPlataforma, int idProdutoIntegrador, int idProdutoErp, string codigoProdutoErp, string codigoProdutoIntegrador, DateTime? dataAtualizacao, int tamanhoPagina, int numeroPagina, bool considerarDesativados = false);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<string> AtualizarIntegracaoProdutoECommerce(ProdutoECommerceAtualizacaoContract contract);
    }
}
