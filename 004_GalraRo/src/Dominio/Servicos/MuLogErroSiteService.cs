/*
 * Validates an error-log record reported by an e-commerce integration and always inserts it as a
 * new MuLogErroSite entity, with no lookup of existing rows. The checks run one after another, and
 * the first failure throws. The catch block turns that exception into a Result with HasError set.
 * The platform id, Objeto and Operacao must each match a declared member of their enum. The
 * timestamp comes from the database server, not from the caller.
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
using GalraRo.Comum;

namespace GalraRo.Dominio.Servicos
{
  [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class MuLogErroSiteService : IMuLogErroSiteService
  {
    /// <summary>
    /// Serviço para inserir uma Log de erro na plataforma de e-commerce.
    /// </summary>
    /// <param name="contract">Contrato de Log</param>
    /// <returns></returns>
    public Result<string> Salvar(MuLogErroSiteContract contract)
    {
      try
      {
        if (contract == null)
          throw new ArgumentNullException("Contrato de dados MuLogErroSiteContract não pode ser vazio.");
          
        // Enum.IsDefined only accepts a value that matches a declared member exactly; a value with
        // no matching member fails with the platform id in the message.
        if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), contract.OidPlataforma))
          throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{contract.OidPlataforma}] informado.");

        // Emptiness is tested before the enum check because Enum.IsDefined throws
        // ArgumentNullException on a null value; that message would otherwise reach the caller
        // instead of this one.
        if (string.IsNullOrEmpty(contract.Objeto))
          throw new ServiceLayerException("Valor da propriedade 'Objeto' inválido. Não pode ser vazio.");

        // With a string argument, Enum.IsDefined matches member names case-sensitively, so a name
        // that differs from the declared member only in letter case is rejected.
        if (!Enum.IsDefined(typeof(ObjetoIntegracaoECommerce), contract.Objeto))
          throw new ServiceLayerException("Objeto de integração ecommerce não definida para o Objeto [" + contract.Objeto + "] informado.");

        if (string.IsNullOrEmpty(contract.Codigo))
          throw new ServiceLayerException("Valor da propriedade 'Codigo' inválido. Não pode ser vazio.");

        // Same order as for Objeto: the null/empty test first, then the name match against the
        // enum.
        if (string.IsNullOrEmpty(contract.Operacao))
          throw new ServiceLayerException("Valor da propriedade 'Operacao' inválido. Não pode ser vazio.");

        if (!Enum.IsDefined(typeof(OperacaoIntegracaoECommerce), contract.Operacao))
          throw new ServiceLayerException("Valor informado [" + contract.Operacao + "] para a propriedade 'Operacao' inválido.");

        if (string.IsNullOrEmpty(contract.Estacao))
          throw new ServiceLayerException("Valor da propriedade 'Estacao' inválido. Não pode ser vazio.");

        if (string.IsNullOrEmpty(contract.MensagemErro))
          throw new ServiceLayerException("Valor da propriedade 'MensagemErro' inválido. Não pode ser vazio.");

        // ComandoErro is the only optional text field. A null value is stored as an empty string
        // so the entity never holds null there.
        if (string.IsNullOrEmpty(contract.ComandoErro))
          contract.ComandoErro = string.Empty;

        // Data is read from the database clock, so log times from different stations share one
        // time source. JsonPlataformaIntegracao is copied without any check.
        MuLogErroSite muLogErroSite = new MuLogErroSite()
        {
          Codigo = contract.Codigo,
          Objeto = contract.Objeto,
          Operacao = contract.Operacao,
          OidPlataforma = contract.OidPlataforma,
          Data = DomainBaseRepository<MuLogErroSite, IMuLogErroSiteRepository>.Repository.ObterDataHoraBancoDeDados(),
          Estacao = contract.Estacao,
          MensagemErro = contract.MensagemErro,
          ComandoErro = contract.ComandoErro,
          JsonPlataformaIntegracao = contract.JsonPlataformaIntegracao
        };
        // The entity is always newly built here, so this call creates a row.
        muLogErroSite.SaveOrUpdate();

        return new Result<string>
        {
          HasError = false,
          Data = "MU Log Erro E-Commerce Gravado com Sucesso!",
          Error = null
        };
      }
      catch (Exception e)
      {
        // Validation and persistence errors both come back here as the exception message.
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
