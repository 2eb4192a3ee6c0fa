/*
 * Validates an e-commerce subcategory contract and inserts it as a new SubCategoriaECommerce
 * record. The checks run in a fixed order: null contract, zero Codigo, null or empty Descricao,
 * platform not in PlataformaIntegradorECommerce, and an existing subcategory with the same Codigo
 * on that platform. Each failure throws, and the single catch turns it into a Result carrying the
 * exception message. No parent category is set or checked here.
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
    /// A new instance per call, with no address filtering of incoming messages.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class SubCategoriaECommerceService : ISubCategoriaECommerceService
    {
        public Result<SubCategoriaECommerceContract> Salvar(SubCategoriaECommerceContract subCategoriaECommerceContract)
        {
            try
            {
                if (subCategoriaECommerceContract == null)
                    throw new ArgumentNullException("Contrato de dados SubCategoriaECommerceContract não pode ser vazio.");

                // Only the value 0 is refused for Codigo.
                if (subCategoriaECommerceContract.Codigo == 0)
                    throw new ServiceLayerException("Valor do Codigo inválido. Não pode ser vazio e deve ser diferente de 0.");

                // Null and empty are refused; a blank string of spaces is not.
                if (string.IsNullOrEmpty(subCategoriaECommerceContract.Descricao))
                    throw new ServiceLayerException("Valor da Descrição inválido. Não pode ser vazio.");

                // The platform Oid must match a declared enum member exactly.
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), subCategoriaECommerceContract.OidPlataforma))
                    throw new ServiceLayerException(string.Format("Plataforma de integração ecommerce não definida para o OidPlataforma [{0}] informado.", subCategoriaECommerceContract.OidPlataforma));

                SubCategoriaECommerce subCategoriaECommerce = DomainBaseRepository<SubCategoriaECommerce, ISubCategoriaECommerceRepository>.Repository.ObterPorCodigoPorPlataforma(subCategoriaECommerceContract.Codigo, subCategoriaECommerceContract.OidPlataforma);

                // Finding any record for the pair aborts the insert with a message naming both
                // values.
                if (subCategoriaECommerce != null)
                    throw new ServiceLayerException(string.Format("Não foi possível inserir subcategoria! Motivo: Subcategoria já cadastrada para Código [{0}] ", subCategoriaECommerceContract.Codigo) + string.Format("e OidPlataforma [{0}] informados.", subCategoriaECommerceContract.OidPlataforma));

                // The new entity gets Codigo, Nome taken from Descricao, and OidPlataforma.
                subCategoriaECommerce = new SubCategoriaECommerce()
                {
                    Codigo = subCategoriaECommerceContract.Codigo,
                    Nome = subCategoriaECommerceContract.Descricao,
                    OidPlataforma = subCategoriaECommerceContract.OidPlataforma
                };

                subCategoriaECommerce.SaveOrUpdate();

                // Success returns the submitted contract as Data, not the persisted entity.
                return new Result<SubCategoriaECommerceContract>
                {
                    HasError = false,
                    Data = subCategoriaECommerceContract,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                // Failure leaves Data unassigned; UserMessage holds the exception text.
                return new Result<SubCategoriaECommerceContract>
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
