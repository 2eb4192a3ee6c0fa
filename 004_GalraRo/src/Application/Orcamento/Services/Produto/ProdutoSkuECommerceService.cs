/*
 * A per-call WCF service with two read operations on e-commerce SKUs. Both validate the platform
 * id, query the SKU repository and wrap the outcome in a Result, and every exception becomes
 * HasError with the exception's message. The catalogue listing validates the platform against the
 * PlataformaIntegradorECommerce enum. The single-product lookup validates it against the stored
 * platform record and adds a valid EAN to the mapped contract.
 */
using GalraRo.Application.Orcamento.Interfaces.Produto;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System;
using System.ServiceModel;

namespace GalraRo.Application.Orcamento.Services.Produto
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ProdutoSkuECommerceService : IProdutoSkuECommerceService
    {
        #region [READ]

        public Result<PageMessage<ProdutoCatalogoECommerceContract>> ListarProdutosIntegracaoCatalogo(
            int oidPlataforma,
            int oidStatusCatalogo,
            string codigoProdutoErp,
            int codigoProdutoCatalogo,
            int tamanhoPagina,
            int numeroPagina)
        {
            try
            {
                // Page values of zero or less become page 1 and page size 10.
                if (!(numeroPagina > 0))
                    numeroPagina = 1;

                if (!(tamanhoPagina > 0))
                    tamanhoPagina = 10;

                // The id must be above 7 and also defined in PlataformaIntegradorECommerce. An id
                // of 7 or less throws a plain Exception, and an undefined id above 7 throws
                // ServiceLayerException. Both are caught below and their messages returned.
                if (oidPlataforma > 7)
                {
                    var plataforma = Enum.IsDefined(typeof(PlataformaIntegradorECommerce), oidPlataforma);

                    if (!plataforma)
                        throw new ServiceLayerException($"Plataforma de integração e-commerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{oidPlataforma}] informado.");
                }
                else throw new Exception("A plataforma de integração e-commerce deve ser informada!");

                // The repository already returns a contract page, so no Transform step is needed.
                var entidade = DomainBaseRepository<ProdutoSkuECommerce, IProdutoSkuECommerceRepository>.Repository.ListarProdutosIntegracaoCatalogo(oidPlataforma, oidStatusCatalogo, codigoProdutoErp, codigoProdutoCatalogo, tamanhoPagina, numeroPagina);

                return new Result<PageMessage<ProdutoCatalogoECommerceContract>>
                {
                    HasError = false,
                    Data = entidade,
                    Error = null
                };
            }
            catch (Exception e)
            {
                return new Result<PageMessage<ProdutoCatalogoECommerceContract>>
                {
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = e.Message,
                    }
                };
            }
        }

        public Result<ProdutoSkuECommerceContract> BuscarProdutoECommerceOuVariacao(int oidPlataforma, string codigoProdutoErp, string codigoProdutoIntegrador)
        {
            try
            {
                // Ids above 7 are checked against the stored platform record rather than the enum.
                if (oidPlataforma > 7)
                {
                    var plataforma = DomainBaseRepository<PlataformaECommerce, IPlataformaECommerceRepository>.Repository.Get(oidPlataforma);

                    // A missing or deactivated platform makes the first clause true, so
                    // IntegraProdutos is not read. Otherwise, a platform that does not integrate
                    // products is rejected.
                    if (!(plataforma != null && !plataforma.Desativado) || !plataforma.IntegraProdutos)
                    {
                        throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{oidPlataforma}] informado.");
                    }
                }
                else
                {
                    throw new ServiceLayerException("É obrigatório informar o OidPlataforma da plataforma de integração ecommerce desejada (Oid > 7).");
                }

                // At least one of the two codes must contain non-whitespace text, and either one
                // alone is enough.
                if (string.IsNullOrWhiteSpace(codigoProdutoErp) && string.IsNullOrWhiteSpace(codigoProdutoIntegrador))
                {
                    throw new ServiceLayerException($"É necessário informar o codigoProdutoErp E/OU codigoProdutoIntegrador");
                }

                var entidade = DomainBaseRepository<ProdutoSkuECommerce, IProdutoSkuECommerceRepository>.Repository.ObterProdutoOuVariacaoPorPlataforma(oidPlataforma, codigoProdutoErp, codigoProdutoIntegrador);

                // When no entity is found, Data is null while HasError stays false, so "not found"
                // reaches the caller as a successful empty result.
                var contract = (entidade != null ? entidade?.Transform<ProdutoSkuECommerceContract>() : null);

                if (contract != null)
                {
                    // The EAN is looked up by the entity's product code and replaces whatever Ean
                    // the mapping produced.
                    contract.Ean = DomainBaseRepository<ProdutoECommerce, IProdutoECommerceRepository>.Repository.ObterEanValido(entidade.CodigoProduto);
                }

                return new Result<ProdutoSkuECommerceContract>
                {
                    HasError = false,
                    Data = contract,
                    Error = null
                };
            }
            catch (Exception e)
            {
                // Validation failures and repository errors alike come back here with only the
                // message and no Data.
                return new Result<ProdutoSkuECommerceContract>
                {
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = e.Message,
                    }
                };
            }
        }

        #endregion [READ]
    }
}
