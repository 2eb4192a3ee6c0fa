/*
 * Serves a paged list of integration codes. It checks the filter's additional-data type and its
 * optional integration type. It then requires every additional-data definition of that type to be
 * configured as unique with a maximum of one. Only then does it run the Aditivo query with the
 * same filter and map the page to the contract.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using NHibernate.Cfg;
using Spring.Transaction.Interceptor;

namespace GalraRo.Integracao.Servicos
{
    /// <summary>
    /// WCF creates a new instance for each call and accepts messages sent to any address.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class CodigoIntegracaoService : ICodigoIntegracaoService
    {
        [Transaction(IsolationLevel = IsolationLevel.ReadUncommitted)]
        public PageMessage<CodigoIntegracaoContract> Listar(FiltroCodigoIntegracaoContract filtro)
        {
            // Values of 7 or below count as not informed, so only enum members above 7 can reach
            // the IsDefined check that follows.
            if (filtro.TipoDadoAdicionalIntegracao <= 7)
                throw new DomainLayerException("Tipo dado adicional integração não informado.");
            if (!Enum.IsDefined(typeof(TipoDadoAdicional), filtro.TipoDadoAdicionalIntegracao))
                throw new DomainLayerException("Tipo dado adicional integração inválido.");
            // The integration type is optional: 7 or below skips the check, and anything larger
            // must be a defined TipoIntegracaoSistema member.
            if (filtro.TipoIntegracao > 7 && !Enum.IsDefined(typeof(TipoIntegracaoSistema), filtro.TipoIntegracao))
                throw new DomainLayerException("Tipo integração inválido.");

            //Valida o tipo de dado adicional passado como filtro buscando os mesmos do dicionário de códigos de integração.
            IList<DadoAdicional> dadosAdicionais = DadoAdicional.Repository.ObterDadosAdicionaisPeloTipo((TipoDadoAdicional)filtro.TipoDadoAdicionalIntegracao, false);
            // One misconfigured definition fails the whole listing; an empty list passes.
            foreach (DadoAdicional dado in dadosAdicionais)
            {
                if (dado.Restricao != (int)EnumDadoAdicionalRestricao.Unico) throw new DomainLayerException($"Dado adicional '{dado.Valor}' criado errado. Campo Restrição deve ser 'Único'.");
                if (dado.Maximo != 1) throw new DomainLayerException($"Dado adicional '{dado.Valor}' criado errado. Campo Máximo deve ser '1'.");
            }

            var listarAditivo = Aditivo.Repository.Listar(filtro);
            // A null result from the repository is returned as null, not as an empty page.
            return listarAditivo?.Transform<PageMessage<CodigoIntegracaoContract>>();
        }
    }
}
