/*
 * Returns e-commerce platform configurations in one of three modes, chosen by the filter. A null
 * filter loads every platform. A market id or market code searches markets and returns, for each
 * market found, its platform with only that market attached. Otherwise, a positive platform id
 * fetches that single platform by primary key. A filter with none of these criteria returns an
 * empty list. Every exception is returned as a Result error carrying its message.
 */
using GalraRo.Comum.Servicos;
using System;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using GalraRo.Core.Exceptions;
using GalraRo.Integracao;
using GalraRo.Entidades.Comum;
using System.Collections.Generic;

namespace GalraRo.Dominio.Servicos
{
  [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class PlataformaECommerceService : IPlataformaECommerceService
  {
    /// <summary>
    /// Método que obtém as configurações da plataforma ecommerce.
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    public Result<IList<PlataformaECommerceContract>> ObterConfiguracaoPlataformaECommerce(FiltroConfiguracaoPlataformaECommerceContract filtro)
    {
      try
      {
        // The list starts empty, so a non-null filter that matches nothing returns an empty list
        // and not null.
        IList<PlataformaECommerceContract> result = new List<PlataformaECommerceContract>();
        PlataformaECommerceContract plataformaECommerceContract = null;

        if (filtro != null)
        {
          // The platform id is validated even when market criteria take the search path below.
          if (filtro.OidPlataforma > 0)
          {
            if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), filtro.OidPlataforma))
              throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{filtro.OidPlataforma}] informado.");
          }

          // Market criteria take precedence. When either one is present, no direct lookup by
          // platform id happens, though the whole filter still goes to the market query.
          if (filtro.IdMercadoERP > 0 || !string.IsNullOrEmpty(filtro.CodigoMercadoIntegrador))
          {
            IList<MercadoECommerce> lstMercadoECommerce = DomainBaseRepository<MercadoECommerce, IMercadoECommerceRepository>.Repository.ObterListaMercadoECommerce(filtro);
            if (lstMercadoECommerce != null && lstMercadoECommerce.Count > 0)
            {
              // Each market yields its own entry. Two markets of the same platform give two
              // entries, each listing only its own market.
              foreach (MercadoECommerce mercadoECommerce in lstMercadoECommerce)
              {
                //Transforma a plataforma e-commerce.
                plataformaECommerceContract = mercadoECommerce.PlataformaECommerce?.Transform<PlataformaECommerceContract>();

                // A market with no platform gives a null here, and that null is still appended,
                // because the Add call sits outside this check.
                if (plataformaECommerceContract != null)
                {
                  //Cria lista de mercados para anexar na plataforma.
                  plataformaECommerceContract.MercadosECommerce = new List<MercadoECommerceContract>();

                  //Transforma o mercado e-commerce.
                  plataformaECommerceContract.MercadosECommerce.Add(mercadoECommerce.Transform<MercadoECommerceContract>());
                }

                //Anexa a plataforma na lista.
                result.Add(plataformaECommerceContract);
              }
            }
          }
          else if (filtro.OidPlataforma > 0) //Fazer busca da plataforma específica apenas se não houver filtros.
          {
            //Recupera pela chave primária.
            PlataformaECommerce entity = DomainBaseRepository<PlataformaECommerce, IPlataformaECommerceRepository>.Repository.Get(filtro.OidPlataforma);
            // If the entity is null, the list holds a single null element.
            plataformaECommerceContract = entity?.Transform<PlataformaECommerceContract>();

            //Anexa a plataforma na lista.
            result.Add(plataformaECommerceContract);
          }
        }
        else
        {
          // The null-filter case is the only one where the repository returning null leaves Data
          // null.
          IList<PlataformaECommerce> list = DomainBaseRepository<PlataformaECommerce, IPlataformaECommerceRepository>.Repository.LoadAll();
          result = list != null ? list.TransformList<PlataformaECommerceContract>() : null;
        }

                // Reaching here means success, whichever of the three modes built the result.
                return new Result<IList<PlataformaECommerceContract>>
        {
          HasError = false,
          Data = result,
          Error = null
                };
              }
      catch (Exception e)
            {
        // Validation and repository errors alike come back only as the exception message.
        return new Result<IList<PlataformaECommerceContract>>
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
