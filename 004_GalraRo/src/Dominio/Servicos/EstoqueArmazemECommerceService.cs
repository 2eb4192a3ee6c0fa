/*
 * Validates an incoming record of stock quantity per product and warehouse, then inserts it or
 * updates it. The repository is asked for an existing entity by product code and warehouse id. If
 * one is found, its quantity and send date are overwritten; if not, a new entity is built from the
 * contract. Both cases end in the same SaveOrUpdate call. Every exception, including the
 * validation ones, is caught and returned as a Result with HasError set and the exception message,
 * so callers never receive an exception.
 */
using GalraRo.Comum.Servicos;
using System;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalraRo.Dominio.Servicos
{
  /// <summary>
  /// PerCall creates a new service instance for each request, so no state carries over between
  /// calls. AddressFilterMode.Any accepts messages whatever their To address.
  /// </summary>
  [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class EstoqueArmazemECommerceService : IEstoqueArmazemECommerceService
  {
    /// <summary>
    /// Salva os dados da quantidade integrada por armazem.
    /// </summary>
    /// <param name="contract"></param>
    /// <returns></returns>
    public Result<string> Salvar(EstoqueArmazemECommerceContract contract)
    {
      try
      {
        if (contract == null)
          throw new ArgumentNullException("Contrato de dados EstoqueArmazemECommerceContract não pode ser vazio.");

        if (String.IsNullOrEmpty(contract.CodigoProdutoERP))
          throw new ServiceLayerException("Valor da propriedade 'CodidoProdutoERP' inválido. Não pode ser vazio.");

        // Only the value zero is checked here; any other value goes on to the repository lookup.
        if (contract.IdArmazemERP == 0)
          throw new ServiceLayerException("Valor da propriedade 'IdArmazemERP' inválido. Não pode ser vazio e deve ser maior que 0.");

        // A DataEnvio equal to DateTime.MinValue, the default for an unset date, is treated as
        // missing.
        if (String.IsNullOrEmpty(contract.DataEnvio.ToString()) || contract.DataEnvio == DateTime.MinValue)
          throw new ServiceLayerException("Valor da propriedade 'DataEnvio' inválido. Não pode ser vazio.");

        // Dates before 1900-01-01 are rejected, and the offending value is written into the
        // message; for example, 1899-12-31 fails this check.
        if (contract.DataEnvio < new DateTime(1900, 1, 1))
          throw new ServiceLayerException(String.Format("Valor da propriedade 'DataEnvio' inválido[{0}]. Verifique o valor informado.", contract.DataEnvio));

        // Product code plus warehouse id is the lookup key, so a repeated send for the same pair
        // updates the found record instead of building another.
        EstoqueArmazemECommerce estoqueArmazemECommerce = DomainBaseRepository<EstoqueArmazemECommerce, IEstoqueArmazemECommerceRepository>.Repository.ObterPorCodigoProdutoArmazem(contract.CodigoProdutoERP, contract.IdArmazemERP);

        if (estoqueArmazemECommerce != null)
        {
          // The quantity is replaced, not added to the stored one; sending 10 and then 7 leaves 7.
          estoqueArmazemECommerce.Quantidade = contract.QuantidadeDisponivelIntegrada;
          estoqueArmazemECommerce.DataEnvio = contract.DataEnvio;
                }
                else
        {
          estoqueArmazemECommerce = new EstoqueArmazemECommerce()
          {
            CodigoProduto = contract.CodigoProdutoERP,
            OidArmazem = contract.IdArmazemERP,
            DataEnvio = contract.DataEnvio,
            Quantidade = contract.QuantidadeDisponivelIntegrada
          };
        }

        // This single call persists the entity in both the update branch and the new-record
        // branch.
        estoqueArmazemECommerce.SaveOrUpdate();

        return new Result<string>
        {
          HasError = false,
          Data = "Estoque Armazem E-Commerce Gravado com Sucesso!",
          Error = null
        };
      }
      catch (Exception e)
      {
        // The error result fills only the message; Data keeps its default.
        return new Result<string>
        {
          HasError = true,
          Error = new Error
          {
            UserMessage = e.Message
          }
        };
      }
    }
  }
}
