/*
 * Exposes two WCF operations on e-commerce SKU data. One looks up a single
 * ProdutoSkuECommerceContract by platform oid and ERP or integrator product code. The other is a
 * paged catalog listing filtered by catalog status oid, ERP code and catalog product code.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Web;
using System.ServiceModel;

namespace GalraRo.Application.Orcamento.Interfaces.Produto
{
    [ObjectMap("ProdutoSkuECommerceService")]
    [ServiceContract]
    public interface IProdutoSkuECommerceService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<ProdutoSkuECommerceContract> BuscarProdutoECommerceOuVariacao(int oidPlataforma, string codigoProdutoErp, string codigoProdutoIntegrador);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<PageMessage<ProdutoCatalogoECommerceContract>> ListarProdutosIntegracaoCatalogo(int oidPlataforma, int oidStatusCatalogo, string codigoProdutoErp, int codigoProdutoCatalogo, int tamanhoPagina, int numeroPagina);

    }
}
