/*
 * A per-call WCF service for e-commerce products. Listar checks the platform, fetches a page of
 * products, enriches each product with its EAN, variation name and variations, and maps the page
 * to contracts. AtualizarIntegracaoProdutoECommerce finds one product by ERP id or integrator code
 * and sets its integrator id and site flag, plus the site flag of its SKUs. It runs in a
 * read-uncommitted transaction. Both methods catch every exception and return it as a Result whose
 * UserMessage is the exception's message.
 */
using GalraRo.Application.Orcamento.Interfaces.Produto;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Web;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using Spring.Transaction.Interceptor;

namespace GalraRo.Application.Orcamento.Services.Produto
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ProdutoECommerceService : IProdutoECommerceService
    {
        #region [[ READ ]]

        public Result<PageMessage<ProdutoECommerceContract>> Listar(
            int oidPlataforma,
            int idProdutoIntegrador,
            int idProdutoErp,
            string codigoProdutoErp,
            string codigoProdutoIntegrador,
            DateTime? dataAtualizacao,
            int tamanhoPagina,
            int numeroPagina,
            bool considerarDesativados = false)
        {
            try
            {
                // Page values of zero or less fall back to defaults. For example, page 0 with size
                // -5 becomes page 1 with size 10.
                if (!(numeroPagina > 0))
                    numeroPagina = 1;

                if (!(tamanhoPagina > 0))
                    tamanhoPagina = 10;

                // Only a negative id is rejected here; 0 is passed on to the repository lookup.
                if (oidPlataforma < 0)
                    throw new ServiceLayerException("É obrigatório informar o OidPlataforma.");

                PlataformaECommerce arquivolayout = DomainBaseRepository<PlataformaECommerce, IPlataformaECommerceRepository>.Repository.Get(oidPlataforma);

                // A missing platform makes the first clause true, so Desativado is not read. The
                // check rejects a platform that is missing, does not integrate products, or is
                // deactivated.
                if (!(arquivolayout != null && arquivolayout.IntegraProdutos) || arquivolayout.Desativado)
                    throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{oidPlataforma}] informado.");

                var entidade = DomainBaseRepository<ProdutoECommerce, IProdutoECommerceRepository>.Repository.Listar(oidPlataforma, idProdutoIntegrador,
                    idProdutoErp, codigoProdutoErp, codigoProdutoIntegrador, dataAtualizacao, tamanhoPagina,
                    numeroPagina, considerarDesativados);

                // Each product on the page triggers extra repository queries. These fetch the EAN
                // by product code and the variation-characteristic name when its id is above 0, or
                // use an empty string otherwise. Variacoes is filled from the SKUs only when
                // PossuiVariacoes is set.
                foreach (var produtoECommerce in entidade.Entities)
                {
                    produtoECommerce.ProdutoSkuECommerce.CodigoEan = DomainBaseRepository<ProdutoECommerce, IProdutoECommerceRepository>.Repository.ObterEanValido(produtoECommerce.ProdutoSkuECommerce.CodigoProduto);
                    produtoECommerce.NomeCaracteristicaVariacaoUm = produtoECommerce.IdCaracteristicaVariacaoUm>0? DomainBaseRepository<CaracteristicaECommerce, ICaracteristicaECommerceRepository>.Repository.Get(produtoECommerce.IdCaracteristicaVariacaoUm).Nome: string.Empty;
                    produtoECommerce.Variacoes = produtoECommerce.PossuiVariacoes ? produtoECommerce.SKUs : new List<ProdutoSkuECommerce>();
                }

                // Mapping happens after the enrichment, so the contracts carry the EAN, name and
                // variations set above.
                var contract = entidade?.Transform<PageMessage<ProdutoECommerceContract>>();

                return new Result<PageMessage<ProdutoECommerceContract>>
                {
                    HasError = false,
                    Data = contract,
                    Error = null
                };
            }
            catch (Exception e)
            {
                // On error, Data is left at its default and only the exception message is exposed.
                return new Result<PageMessage<ProdutoECommerceContract>>
                {
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = e.Message,
                    }
                };
            }
        }

        #endregion [[ READ ]]

        #region [[ Update ]]

        /// <summary>
        /// Spring opens a read-uncommitted transaction around the update, and the catch block below
        /// marks it for rollback.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public Result<string> AtualizarIntegracaoProdutoECommerce(ProdutoECommerceAtualizacaoContract contract)
        {
            try
            {
                ProdutoECommerce produto = null;

                // An IdProdutoIntegrador of zero is rejected before any lookup.
                if (contract.IdProdutoIntegrador == 0)
                    throw new ServiceLayerException("Valor da propriedade 'IdProdutoIntegrador' inválido. Não pode ser vazio e deve ser maior que 0.");

                // The lookup path depends on the ERP id. When IdProdutoErp is null or 0, the
                // product is found by CodigoProdutoIntegrador and that code becomes mandatory. For
                // example, IdProdutoErp 0 with code "X1" calls ObterPorReferenciaSku("X1"), while
                // IdProdutoErp 42 calls Get(42).
                if (!contract.IdProdutoErp.HasValue || contract.IdProdutoErp == 0)
                {
                    if (string.IsNullOrEmpty(contract.CodigoProdutoIntegrador))
                        throw new ServiceLayerException("É necessário informar pelo menos uma das propriedades ['IdProdutoErp' ou 'CodigoProdutoIntegrador'] para atualizar o produto.");

                    produto = DomainBaseRepository<ProdutoECommerce, IProdutoECommerceRepository>.Repository.ObterPorReferenciaSku(contract.CodigoProdutoIntegrador);
                }
                else
                {
                    produto = DomainBaseRepository<ProdutoECommerce, IProdutoECommerceRepository>.Repository.Get(contract.IdProdutoErp);
                }

                if (produto == null)
                    throw new ServiceLayerException($"ProdutoECommerce não encontrado para o 'IdProdutoErp' [{contract.IdProdutoErp}] informado.");

                // The product's Codigo is replaced by the integrator's id.
                produto.Codigo = contract.IdProdutoIntegrador;

                // SKUs are touched only when IntegradoSite has a value. Each SKU is set to true
                // only when that value equals 1, and is saved one by one. If no SKU is found, an
                // exception is thrown and the transaction is rolled back.
                if (contract.IntegradoSite.HasValue)
                {

                    var skus = DomainBaseRepository<ProdutoSkuECommerce, IProdutoSkuECommerceRepository>.Repository.ObterPorIdProdutoErp(contract.IdProdutoErp, contract.CodigoProdutoIntegrador);

                    if (skus == null || skus.Count == 0)
                        throw new ServiceLayerException(
                            "Não foi encontrado nenhum ProdutoSkuECommerce (SKU_PRODUTO_ECOMMERCE) para 'IdProdutoErp'" +
                            $" [{contract.IdProdutoErp}] e 'CodigoProdutoIntegrador' [{contract.CodigoProdutoIntegrador}] informados.");

                    skus.ToList().ForEach(x =>
                    {
                        x.IntegradoSite = contract.IntegradoSite == 1;
                        x.SaveOrUpdate();
                    });

                }

                // The product's flag is set even when IntegradoSite is null, because a null
                // compared with 1 is false, so the product ends up not integrated.
                produto.IntegradoSite = contract.IntegradoSite == 1;
                produto.SaveOrUpdate();

                return new Result<string>
                {
                    HasError = false,
                    Data = "Integração Produto E-Commerce Atualizada com Sucesso!",
                    Error = null
                };
            }
            catch (Exception e)
            {
                // The exception is swallowed, so without SetRollbackOnly the Spring transaction
                // would commit any SKU or product saves made before the failure.
                TransactionInterceptor.CurrentTransactionStatus.SetRollbackOnly();
                return new Result<string>
                {
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = e.Message,
                    }
                };
            }
        }

        #endregion [[ Update ]]

    }
}
