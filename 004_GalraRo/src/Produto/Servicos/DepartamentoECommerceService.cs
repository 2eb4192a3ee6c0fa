/*
 * Validates an e-commerce department contract and inserts it as a new DepartamentoECommerce
 * record. Checks run in order: null contract, zero Codigo, null or empty Descricao, unknown
 * platform, then an existing record with the same Codigo and OidPlataforma. Every failed check or
 * persistence error becomes a Result with HasError set rather than an exception. Unlike the
 * category save, no parent id is involved.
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
    /// A fresh instance serves each call, and messages are accepted regardless of their target
    /// address.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class DepartamentoECommerceService : IDepartamentoECommerceService
    {
        public Result<DepartamentoECommerceContract> Salvar(DepartamentoECommerceContract departamentoECommerceContract)
        {
            try
            {
                if (departamentoECommerceContract == null)
                    throw new ArgumentNullException("Contrato de dados DepartamentoECommerceContract não pode ser vazio.");

                // Zero is the only rejected code; negative values continue.
                if (departamentoECommerceContract.Codigo == 0)
                    throw new ServiceLayerException("Valor do Codigo inválido. Não pode ser vazio e deve ser diferente de 0.");

                // A description made only of spaces is accepted.
                if (string.IsNullOrEmpty(departamentoECommerceContract.Descricao))
                    throw new ServiceLayerException("Valor da Descrição inválido. Não pode ser vazio.");

                // OidPlataforma must equal a declared PlataformaIntegradorECommerce member,
                // otherwise the error result names the value.
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), departamentoECommerceContract.OidPlataforma))
                    throw new ServiceLayerException(string.Format("Plataforma de integração ecommerce não definida para o OidPlataforma [{0}] informado.", departamentoECommerceContract.OidPlataforma));

                DepartamentoECommerce departamentoECommerce = DomainBaseRepository<DepartamentoECommerce, IDepartamentoECommerceRepository>.Repository.ObterPorCodigoPorPlataforma(departamentoECommerceContract.Codigo, departamentoECommerceContract.OidPlataforma);

                // A found record blocks the save, so calling Salvar twice with the same pair fails
                // the second time instead of updating.
                if (departamentoECommerce != null)
                    throw new ServiceLayerException(string.Format("Não foi possível inserir departamento! Motivo: Departamento já cadastrada para Código [{0}] ", departamentoECommerceContract.Codigo) + string.Format("e OidPlataforma [{0}] informados.", departamentoECommerceContract.OidPlataforma));

                // Only Codigo, Nome (from Descricao) and OidPlataforma are set on the new entity.
                departamentoECommerce = new DepartamentoECommerce()
                {
                    Codigo = departamentoECommerceContract.Codigo,
                    Nome = departamentoECommerceContract.Descricao,
                    OidPlataforma = departamentoECommerceContract.OidPlataforma
                };

                departamentoECommerce.SaveOrUpdate();

                // The input contract is echoed back as Data; nothing from the saved entity is
                // copied into it.
                return new Result<DepartamentoECommerceContract>
                {
                    HasError = false,
                    Data = departamentoECommerceContract,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                // On failure Data stays unassigned and UserMessage carries the exception message.
                return new Result<DepartamentoECommerceContract>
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
