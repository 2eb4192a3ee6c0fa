/*
 * Provides two read operations that return e-commerce parameter records as contract lists. Each
 * one optionally validates the platform id. It then passes the filter unchanged to a repository
 * query and maps the resulting entities to contracts with TransformList. An empty result counts as
 * an error only when a specific internal parameter name was requested. Otherwise it is returned as
 * a success, with Data holding the list or null.
 */
using GalraRo.Comum.Servicos;
using System;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System.ServiceModel;
using System.ServiceModel.Web;
using GalraRo.Integracao;
using GalraRo.Entidades.Comum;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;

namespace GalraRo.Dominio.Servicos
{
  [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
  public class ParametroECommerceService : IParametroECommerceService
  {
    /// <summary>
    /// Método que obtém os parâmetros do e-Commerce para a plataforma de integração informada.
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    public Result<IList<ParametroECommerceContract>> ObterParametrosECommerce(FiltroParametroECommerce filtro)
    {
      try
      {
        // The platform is validated only when a positive id is given. Zero or a negative id skips
        // the check. A null filter also skips it and is handed to the repository as is.
        if (filtro != null && filtro.OidPlataforma > 0)
        {
          if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), filtro.OidPlataforma))
            throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{filtro.OidPlataforma}] informado.");
        }

        // All filtering is done by the repository query; this method only checks the platform id
        // beforehand.
        IList<ParametroECommerce> list = DomainBaseRepository<ParametroECommerce, IParametroECommerceRepository>.Repository.ObterParametrosECommerce(filtro);

        //Lança exception quando nenhuma configuração de e-commerce encontrada.
        if((list == null || list.Count == 0) && !string.IsNullOrEmpty(filtro?.NomeInternoParametro))
        {
          // Example: if NomeInternoParametro is "X" and no rows come back, the result is an error
          // with message "Parâmetro 'X' não existe!". With no name given, an empty list is a
          // success.
          throw new Exception($"Parâmetro '{filtro.NomeInternoParametro}' não existe!");
        }

        // A null list from the repository gives success with null Data, not an empty list.
        IList<ParametroECommerceContract> result = list != null ? list.TransformList<ParametroECommerceContract>() : null;

        return new Result<IList<ParametroECommerceContract>>
        {
          HasError = false,
          Data = result,
          Error = null
        };
      }
      catch (Exception e)
      {
        return new Result<IList<ParametroECommerceContract>>
        {
          HasError = true,
          Error = new Error
          {
            UserMessage = e.Message
          }
        };
      }
    }

    /// <summary>
    /// Método que recupera parametrizações para transferência do E-Commerce
    /// </summary>
    /// <param name="filtro">Filtro com parametros de consulta</param>
    /// <returns>Contrato com os valores parametrizados</returns>
    public Result<IList<ParametrizacaoEcommerceContract>> ObterParametrizacoesECommerce(FiltroParametrizacaoEcommerceContract filtro)
    {
      try
      {
        // Here OidPlataforma is nullable and is validated whenever it has a value, so zero is
        // checked against the enum too. In ObterParametrosECommerce, zero skips the check.
        if (filtro != null && filtro.OidPlataforma.HasValue)
        {
          if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), filtro.OidPlataforma))
            throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{filtro.OidPlataforma}] informado.");
        }

        // This query uses the ParametrizacaoEcommerce entity and repository from the
        // Domain.Orcamento namespaces, not the Entidades.Comum types used above.
        IList<Domain.Orcamento.Entities.Comum.ParametrizacaoEcommerce> list = DomainBaseRepository<Domain.Orcamento.Entities.Comum.ParametrizacaoEcommerce, Domain.Orcamento.Interfaces.Repositories.Comum.IParametrizacaoEcommerceRepository>.Repository.ObterParametrizacoesECommerce(filtro);

        if ((list == null || list.Count == 0) && !string.IsNullOrEmpty(filtro?.NomeInternoParametro))
        {
          // Same rule as the other method: no rows counts as an error only when a parameter name
          // was requested.
          throw new Exception($"Parâmetro '{filtro.NomeInternoParametro}' não existe!");
        }

        // The null-conditional operator leaves result null when the repository returned null.
        IList<ParametrizacaoEcommerceContract> result = list?.TransformList<ParametrizacaoEcommerceContract>();
        return new Result<IList<ParametrizacaoEcommerceContract>>
        {
          Data = result,
          Error = null,
          HasError = false
        };
      }
      catch (Exception e)
      {
        // Unlike the first method, Data is set to null explicitly in the error result.
        return new Result<IList<ParametrizacaoEcommerceContract>>
        {
          Data = null,
          Error = new Error { UserMessage = e.Message },
          HasError = true
        };
      }
    }
  }
}
