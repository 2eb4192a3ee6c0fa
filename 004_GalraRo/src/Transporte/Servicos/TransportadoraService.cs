/*
 * Answers carrier lookups for e-commerce integration: carriers mapped to a mercado, carriers
 * filtered for a routing integration, and carrier mappings per platform. The mercado and mapping
 * queries first translate the platform Oid to a second Oid through
 * ObterOidDadoAdicionalPelaPlataforma, and a platform with no mapping yields 0. Validation
 * failures throw ServiceLayerException directly instead of returning an error Result. Two of the
 * queries carry a Spring transaction attribute and run read-only at ReadUncommitted isolation.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Transporte;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Transporte;
using GalraRo.Integracao;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using GalraRo.Transporte.Contratos;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace GalraRo.Transporte.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class TransportadoraService : ITransportadoraService
    {
        /// <summary>
        /// The read-only transaction at ReadUncommitted isolation lets this query read rows that
        /// other transactions have not yet committed.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<TransportadoraPorMercadoContract> ObterTransportadorasPorMercado(int oidPlataforma, int idMercadoEcommerce, string nomeTransportadoraNoIntegrador = "", string codigoTransportadoraNoERP = "", int oidFilial = 0, int numeroPagina = 1, int tamanhoPagina = 0)
        {
            // Any OidPlataforma that is not a declared PlataformaIntegradorECommerce member is
            // rejected before a repository is touched.
            if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), oidPlataforma))
                throw new ServiceLayerException(string.Format("Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{0}] informado.", oidPlataforma));

            if (idMercadoEcommerce <= 0)
                throw new ServiceLayerException("idMercadoEcommerce não informado ou inválido");

            // The mercado must exist for this platform; both ids go to the repository check.
            if (!DomainBaseRepository<MercadoECommerce, IMercadoECommerceRepository>.Repository.ValidarMercadoExiste(idMercadoEcommerce, oidPlataforma))
                throw new ServiceLayerException(string.Format("Mercado E-Commerce {0} não encontrado", idMercadoEcommerce));

            // Only filial Oids above 7 are looked up. Zero through 7 and negative values pass
            // without a check.
            if (oidFilial > 7 && !DomainBaseNoRules<Filial, IFilialRepository>.Repository.VerificarOidFilialExiste(oidFilial))
                throw new ServiceLayerException(string.Format("Filial Oid {0} não encontrada", oidFilial));

            // A filial of 7 is sent to the first query as 0. For example, oidFilial 7 queries with
            // 0, while oidFilial 12 queries with 12 and may fall back to 7 below.
            if (oidFilial == 7)
                oidFilial = 0;

            // Page sizes out of range are clamped to the configured maximum. With a maximum of 50,
            // a request of 0 or 80 becomes 50 and 20 stays 20. numeroPagina passes through
            // unchanged.
            if (tamanhoPagina <= 0 || tamanhoPagina > FenixConfig.RestApiTamanhoMaximoPaginaWMS)
                tamanhoPagina = FenixConfig.RestApiTamanhoMaximoPaginaWMS;

            // The repository receives this mapped value instead of oidPlataforma, so it has to be
            // resolved first. The value is 0 for an unmapped platform, which is rejected next.
            int oidDadoAdicional = ObterOidDadoAdicionalPelaPlataforma(oidPlataforma);

            if (oidDadoAdicional <= 0)
                throw new ServiceLayerException(string.Format("Não foi possível obter dado adicional pelo OidPlataforma {0}", oidPlataforma));

            PageMessage<TransportadoraPorMercadoContract> retorno = DomainBaseRepository<MapeamentoMercadoECommerce, IMapeamentoMercadoECommerceRepository>.Repository.ObterIntegracaoPorMercado(
                                                                                                                                                       oidDadoAdicional,
                                                                                                                                                       idMercadoEcommerce,
                                                                                                                                                       nomeTransportadoraNoIntegrador,
                                                                                                                                                       codigoTransportadoraNoERP,
                                                                                                                                                       oidFilial, numeroPagina, tamanhoPagina);


            // When a filial above 7 returns nothing (a null page, a null list or an empty list),
            // the same search runs again with filial 7. That result is returned even if it is also
            // empty, and a filial of 7 or below never retries.
            if (oidFilial > 7 && (retorno == null || retorno.Entities == null || retorno.Entities.Count == 0))
            {
                retorno = DomainBaseRepository<MapeamentoMercadoECommerce, IMapeamentoMercadoECommerceRepository>.Repository.ObterIntegracaoPorMercado(
                                                                           oidDadoAdicional,
                                                                           idMercadoEcommerce,
                                                                           nomeTransportadoraNoIntegrador,
                                                                           codigoTransportadoraNoERP,
                                                                           7, numeroPagina, tamanhoPagina);
            }           

            return retorno;
        }

        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<TransportadoraContract> ObterTransportadoras(FiltrosPesquisaTransportadoraContract filtro)
        {
            // Only the Roteirizador integration type is accepted when an integration Oid is given;
            // no value means no integration filter.
            if (filtro.OidIntegracao.HasValue && !(TipoIntegracaoSistema.Roteirizador.ToInt32() == Convert.ToInt32(filtro.OidIntegracao)))
                throw new ServiceLayerException(string.Format("OidIntegracao informado [{0}] inválido.", filtro.OidIntegracao));

            // The repository result is returned as is, with no null or empty handling.
            IList<TransportadoraContract> retorno = DomainBaseRepository<TransportadoraNH, ITransportadoraNHRepository>.Repository.ObterTransportadorasIntegracao(filtro);
            return retorno;
        }

        public GalraRo.Data.Pagging.PageMessage<GalraRo.Transporte.Contratos.MapeamentoTransportadoraECommerceContract> ObterMapeamentoTransportadoraECommerce(GalraRo.Transporte.Contratos.FiltrosMapeamentoTransportadoraECommerceaContract filtro)
        {
            // The filter is required here, before its platform is read.
            if (filtro == null)
                throw new ArgumentNullException("Filtro não informado. Não pode ser vazio");

            if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), filtro.OidPlataforma))
                throw new ServiceLayerException(string.Format("Plataforma de integração ecommerce não definida para o OidPlataforma [{0}] informado.", filtro.OidPlataforma));

            // This writes OidDadoAdicional onto the caller's filter object. An unmapped platform
            // stores 0 and the query still runs.
            filtro.OidDadoAdicional = this.ObterOidDadoAdicionalPelaPlataforma(filtro.OidPlataforma);

            var retornoInterno = DomainBaseRepository<MapeamentoTransportadoraECommerce, IMapeamentoTransportadoraECommerceRepository>.Repository.ObterMapeamentoTransportadoraECommerce(filtro);

            // A null page from the repository stays null; otherwise the page is converted to the
            // contract type with Transform.
            var retorno = retornoInterno == null ? null : retornoInterno.Transform<PageMessage<MapeamentoTransportadoraECommerceContract>>();

            return retorno;
        }

        /// <summary>
        /// Obtêm o DadoAdicional correspondente a plataforma de integração e-commerce. Uma vez que, para cada plataforma a atribuição do dado adicional é diferente;
        /// </summary>
        /// <param name="oidPlataforma">Plataforma de integração e-commerce.</param> 
        /// <returns>Dado Adicional.</returns>
        private int ObterOidDadoAdicionalPelaPlataforma(int oidPlataforma)
        {
            // Each platform Oid is tested on its own, and at most one can match because the four
            // values differ. Any other Oid leaves 0, which ObterTransportadorasPorMercado turns
            // into an exception.
            int retorno = 0;
            if (oidPlataforma == 38729) retorno = 38805;
            if (oidPlataforma == 39215) retorno = 39218;
            if (oidPlataforma == 39338) retorno = 39341;
            if (oidPlataforma == 39598) retorno = 39630;
            return retorno;
        }
    }
}
