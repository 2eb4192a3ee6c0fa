/*
 * Validates a stock log sent by an e-commerce integration and inserts it as a new
 * MuLogEstoqueArmazem entity. The entity records the product, the integrator SKU and warehouse,
 * the integrated quantity, and the ERP available and reserved quantities. Unlike the error log,
 * its timestamp is the service machine's local clock. As in the other services, the first failed
 * check throws, and the catch block returns the message inside a Result.
 */
using GalraRo.Comum.Servicos;
using System;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalraRo.Dominio.Servicos
{
  [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class MuLogEstoqueArmazemService : IMuLogEstoqueArmazemService
  {
    /// <summary>
    /// Serviço para inserir um log de estoque por armazém da plataforma de e-commerce.
    /// </summary>
    /// <param name="contract">Contrato do log de estoque por armazém.</param>
    /// <returns></returns>
    public Result<string> Salvar(MuLogEstoqueArmazemContract contract)
    {
      try
      {
        if (contract == null)
          throw new ArgumentNullException("Contrato de dados MuLogEstoqueArmazemContract não pode ser vazio.");
          
        // The platform id must match a declared member of PlataformaIntegradorECommerce exactly.
        if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), contract.OidPlataforma))
          throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{contract.OidPlataforma}] informado.");

        if (string.IsNullOrEmpty(contract.CodigoProdutoERP))
          throw new ServiceLayerException("Valor da propriedade 'CodidoProdutoERP' inválido. Não pode ser vazio.");

        // Only zero is checked; any other IdProdutoIntegrador is accepted and stored.
        if (contract.IdProdutoIntegrador == 0)
          throw new ServiceLayerException("Valor da propriedade 'IdProdutoIntegrador' inválido. Não pode ser vazio e deve ser maior que 0.");

        // The warehouse code from the integrator is text and must be non-empty. The ERP warehouse
        // id is not part of this log.
        if (string.IsNullOrEmpty(contract.CodigoArmazemIntegrador))
          throw new ServiceLayerException("Valor da propriedade 'CodigoArmazemIntegrador' inválido. Não pode ser nulo ou vazio.");

        // Estacao is required. CodigoInternoERP, UsuarioWS and the three quantities are not
        // checked and are copied as given.
        if (string.IsNullOrEmpty(contract.Estacao))
          throw new ServiceLayerException("Valor da propriedade 'Estacao' inválido. Não pode ser vazio.");

        // IdSku is stored as the text form of the numeric integrator id, so 123 becomes "123".
        // Data uses DateTime.Now, the service host's local time.
        MuLogEstoqueArmazem muLogEstoqueArmazem = new MuLogEstoqueArmazem()
        {
          CodigoProduto = contract.CodigoProdutoERP,
          CodigoReferencia = contract.CodigoInternoERP,
          IdSku = contract.IdProdutoIntegrador.ToString(),
          OidPlataforma = contract.OidPlataforma,
          CodigoArmazem = contract.CodigoArmazemIntegrador.ToString(),
          Data = DateTime.Now,
          Estacao = contract.Estacao,
          UsuarioWS = contract.UsuarioWS,
          Quantidade = contract.QuantidadeDisponivelIntegrada,
          QuantidadeDisponivelERP = contract.QuantidadeDisponivelERP,
          QuantidadeReservadaERP = contract.QuantidadeReservadaERP
        };
        // The entity is built fresh on every call, so each request adds a log row.
        muLogEstoqueArmazem.SaveOrUpdate();

        return new Result<string>
        {
          HasError = false,
          Data = "MU Log Estoque E-Commerce Gravado com Sucesso!",
          Error = null
        };
      }
      catch (Exception e)
      {
        // Any exception above ends here, and only its message is returned.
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
