/*
 * Validates an e-commerce category contract and inserts it as a new CategoriaECommerce record. The
 * insert is refused when the same Codigo already exists on the platform, or when a given parent id
 * does not resolve. Salvar runs its checks in order, each one throwing, and one catch turns any
 * exception into a Result with HasError true and the exception text as UserMessage. Failures
 * therefore reach the caller only through the returned Result, and success hands back the caller's
 * own contract as Data.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Integracao;
using GalraRo.Produto.Contratos;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System;
using System.ServiceModel;

namespace GalraRo.Produto.Servicos
{
    /// <summary>
    /// WCF creates a new instance for every call and accepts messages whatever address they were
    /// sent to, so nothing is kept between requests.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class CategoriaECommerceService : ICategoriaECommerceService
    {
        public Result<CategoriaECommerceContract> Salvar(CategoriaECommerceContract categoriaECommerceContract)
        {
            try
            {
                if (categoriaECommerceContract == null)
                    throw new ArgumentNullException("Contrato de dados CategoriaECommerceContract não pode ser vazio.");

                // Only zero is rejected; negative codes pass this check.
                if (categoriaECommerceContract.Codigo == 0)
                    throw new ServiceLayerException("Valor do Codigo inválido. Não pode ser vazio e deve ser diferente de 0.");

                // Whitespace-only descriptions pass, since only null and empty are tested.
                if (string.IsNullOrEmpty(categoriaECommerceContract.Descricao))
                    throw new ServiceLayerException("Valor da Descrição inválido. Não pode ser vazio.");

                // Only a value equal to a declared member of PlataformaIntegradorECommerce passes;
                // any other OidPlataforma ends as an error result.
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), categoriaECommerceContract.OidPlataforma))
                    throw new ServiceLayerException(string.Format("Plataforma de integração ecommerce não definida para o OidPlataforma [{0}] informado.", categoriaECommerceContract.OidPlataforma));

                CategoriaECommerce categoriaECommerce = DomainBaseRepository<CategoriaECommerce, ICategoriaECommerceRepository>.Repository.ObterPorCodigoPorPlataforma(categoriaECommerceContract.Codigo, categoriaECommerceContract.OidPlataforma);

                // Any non-null match for the Codigo and platform pair counts as a duplicate, so
                // this method only inserts and never updates an existing category.
                if (categoriaECommerce != null)
                    throw new ServiceLayerException(string.Format("Não foi possível inserir categoria! Motivo: Categoria já cadastrada para Código [{0}] ", categoriaECommerceContract.Codigo) + string.Format("e OidPlataforma [{0}] informados.", categoriaECommerceContract.OidPlataforma));

                // A parent id of zero or less skips the lookup and is still copied into
                // IdCategoriaPai. For example, IdCategoriaPai 12 with no record 12 fails here,
                // while 0 saves without a parent.
                if (categoriaECommerceContract.IdCategoriaPai > 0)
                {
                    CategoriaECommerce categoriaPai = DomainBaseRepository<CategoriaECommerce, ICategoriaECommerceRepository>.Repository.Get(categoriaECommerceContract.IdCategoriaPai);
                    if (categoriaPai == null)
                        throw new ServiceLayerException("Não foi possível inserir categoria!" + string.Format(" Motivo: Não foi encontrada 'Categoria Pai' para IdCategoriaPai [{0}] informado.", categoriaECommerceContract.IdCategoriaPai));
                }

                // Descricao from the contract is stored in the entity's Nome.
                categoriaECommerce = new CategoriaECommerce()
                {
                    Codigo = categoriaECommerceContract.Codigo,
                    Nome = categoriaECommerceContract.Descricao,
                    OidPlataforma = categoriaECommerceContract.OidPlataforma,
                    IdCategoriaPai = categoriaECommerceContract.IdCategoriaPai
                };

                categoriaECommerce.SaveOrUpdate();

                return new Result<CategoriaECommerceContract>
                {
                    HasError = false,
                    Data = categoriaECommerceContract,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                // Data is not assigned here; the message of whichever check or save step threw is
                // the only detail returned.
                return new Result<CategoriaECommerceContract>
                {
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = ex.Message
                    }
                };
            }
        }
    }
}
