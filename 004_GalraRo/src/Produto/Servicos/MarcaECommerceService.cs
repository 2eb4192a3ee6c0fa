/*
 * Validates an e-commerce brand contract and inserts it as a new MarcaECommerce record. It follows
 * the same order of checks as the department save: null, zero Codigo, empty Descricao, undefined
 * platform, then a duplicate Codigo on that platform. Any exception, whether from a check or from
 * saving, is caught and returned as a Result with HasError true and the message for the user.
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
    /// Per-call instancing, so each request gets its own service object.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class MarcaECommerceService : IMarcaECommerceService
    {
        public Result<MarcaECommerceContract> Salvar(MarcaECommerceContract marcaECommerceContract)
        {
            try
            {
                if (marcaECommerceContract == null)
                    throw new ArgumentNullException("Contrato de dados MarcaECommerceContract não pode ser vazio.");

                // A Codigo of 0 fails; any other integer, negatives included, is allowed.
                if (marcaECommerceContract.Codigo == 0)
                    throw new ServiceLayerException("Valor do Codigo inválido. Não pode ser vazio e deve ser diferente de 0.");

                if (string.IsNullOrEmpty(marcaECommerceContract.Descricao))
                    throw new ServiceLayerException("Valor da Descrição inválido. Não pode ser vazio.");

                // Platforms outside the declared enum members are rejected before any repository
                // access.
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), marcaECommerceContract.OidPlataforma))
                    throw new ServiceLayerException(string.Format("Plataforma de integração ecommerce não definida para o OidPlataforma [{0}] informado.", marcaECommerceContract.OidPlataforma));

                MarcaECommerce marcaECommerce = DomainBaseRepository<MarcaECommerce, IMarcaECommerceRepository>.Repository.ObterPorCodigoPorPlataforma(marcaECommerceContract.Codigo, marcaECommerceContract.OidPlataforma);

                // An existing brand with this Codigo and OidPlataforma makes the call fail, so
                // this is insert-only.
                if (marcaECommerce != null)
                    throw new ServiceLayerException(string.Format("Não foi possível inserir marca! Motivo: Marca já cadastrada para Código [{0}] ", marcaECommerceContract.Codigo) + string.Format("e OidPlataforma [{0}] informados.", marcaECommerceContract.OidPlataforma));

                // Descricao is mapped to Nome.
                marcaECommerce = new MarcaECommerce()
                {
                    Codigo = marcaECommerceContract.Codigo,
                    Nome = marcaECommerceContract.Descricao,
                    OidPlataforma = marcaECommerceContract.OidPlataforma
                };

                marcaECommerce.SaveOrUpdate();

                // The caller's contract is returned unchanged as Data.
                return new Result<MarcaECommerceContract>
                {
                    HasError = false,
                    Data = marcaECommerceContract,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                // Data is not set on the error path.
                return new Result<MarcaECommerceContract>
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
