/*
 * Lists payment plans, their installments and grace periods, simulates financing and builds
 * e-commerce mappings, mapping repository entities to contracts. The two Result-returning methods
 * catch every exception and return its message with HasError set. The other methods let exceptions
 * through and return null when the repository does. ObterMapeamentoPlanoPagamentoECommerce goes
 * through each e-commerce market, filters its plans by document name and installment count, and
 * fills each kept plan's OidTipoDocumentoPlano from PlanoDePagamento.Repository before mapping.
 * ObterMetodoMapeamentoDocumentoECommerce chooses plan-based or payment-method-based mapping for a
 * market from how many e-commerce plans that market has.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Domain.Orcamento.Entities;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;
using CarenciaParcelaPlanoPagamento = GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.CarenciaParcelaPlanoPagamento;
using ParcelaPlanoPagamento = GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.ParcelaPlanoPagamento;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Financeiro.Servicos;
using GalraRo.Integracao;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Repositorios.Financeiro.Parcelamento;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Financeiro.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class PlanoPagamentoService : IPlanoPagamentoService
    {
        #region Métodos Públicos

        public IList<CarenciaParcelaPlanoPagamentoContract> ListarCarenciasParcelaPlanoPagamento(int codigoParcela)
        {
            IList<CarenciaParcelaPlanoPagamento> retorno = DomainBaseNoRules<Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.PlanoPagamento, IPlanoPagamentoRepository>.Repository.ListarCarencias(codigoParcela);
            return retorno?.TransformList<CarenciaParcelaPlanoPagamentoContract>();
        }

        public IList<ParcelaPlanoPagamentoContract> ListarParcelasPlanoPagamento(int codigoPlanoPagamento)
        {
            IList<ParcelaPlanoPagamento> retorno = DomainBaseNoRules<Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.PlanoPagamento, IPlanoPagamentoRepository>.Repository.ListarParcelas(codigoPlanoPagamento);
            return retorno?.TransformList<ParcelaPlanoPagamentoContract>();
        }

        public IList<PlanoPagamentoContract> ListarPlanosPagamento()
        {
            IList<Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.PlanoPagamento> retorno = DomainBaseNoRules<Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.PlanoPagamento, IPlanoPagamentoRepository>.Repository.Listar();
            return retorno?.TransformList<PlanoPagamentoContract>();
        }

        /// <summary>
        /// The repository's contract is returned as is, with no mapping and no error wrapping.
        /// </summary>
        public SimularFinanciamentoContract SimularFinanciamento(SimularFinanciamentoContract simularFinanciamento)
        {
            return DomainBaseNoRules<Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.PlanoPagamento, IPlanoPagamentoRepository>.Repository.SimularFinanciamento(simularFinanciamento);
        }

        /// <summary>
        /// All filters are optional and are forwarded unchanged; by default own financing is not
        /// required, only valid plans are returned, and the id, installment and grace filters are
        /// unset.
        /// </summary>
        public IList<PlanoDePagamentoContract> Obter(int? oidFilial = null, bool? somenteFinanciamentoProprio = false, bool? somenteValidos = true, int? oidPlanoPagamento = null, int? numeroDeParcelas = null, int? diasDeCarencia = null)
        {
            IList<PlanoDePagamento> lista = PlanoDePagamento.Repository.Obter(oidFilial, somenteFinanciamentoProprio, somenteValidos, oidPlanoPagamento, numeroDeParcelas, diasDeCarencia);
            IList<PlanoDePagamentoContract> retorno = lista?.TransformList<PlanoDePagamentoContract>();
            return retorno;
        }

        public Result<IList<MapeamentoPlanoDePagamentoECommerceContract>> ObterMapeamentoPlanoPagamentoECommerce(FiltroPlanoDePagamentoECommerceContract filtro)
        {
            try
            {
                // retorno starts empty, so a call that finds no markets returns an empty list
                // rather than null.
                IList<MapeamentoPlanoDePagamentoECommerceContract> retorno = new List<MapeamentoPlanoDePagamentoECommerceContract>();

                // filtro may be null here; the platform check is then skipped and null is passed
                // to the repository.
                if (filtro is not null && filtro.OidPlataforma > 0)
                    if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), filtro.OidPlataforma))
                        throw new Core.Exceptions.ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{filtro.OidPlataforma}] informado.");

                IList<MercadoECommerce> mercadosECommerce = DomainBaseRepository<MercadoECommerce, IMercadoECommerceRepository>.Repository.ObterListaMercadoECommerce(filtro);

                if (mercadosECommerce != null && mercadosECommerce.Count > 0)
                {
                    foreach (var mercado in mercadosECommerce)
                    {
                        MapeamentoPlanoDePagamentoECommerceContract resultado = new()
                        {
                            OidPlataforma = mercado.PlataformaECommerce.Oid,
                            CodigoMercadoIntegrador = mercado.CodigoMercadoIntegrador,
                            NomeMercadoIntegrador = mercado.NomeMercadoIntegrador,
                            PlanosDePagamentoMercado = new List<PlanoDePagamentoECommerceContract>()
                        };

                        IEnumerable<PlanoDePagamentoECommerce> listPlanoPagamentoECommerce = null;

                        // With a document name, the method keeps plans whose
                        // NomeDocumentoIntegrador equals it and whose MaximoParcelas is at least
                        // filtro.MaximoParcelas. When none match, it falls back to plans named
                        // "[PADRAO]" with the same bound. Example: name "X", MaximoParcelas 6,
                        // plans (X,10), (X,4), ([PADRAO],12): the first query keeps only (X,10).
                        // With name "Y" nothing matches, so ([PADRAO],12) is used.
                        if (filtro is not null && !string.IsNullOrEmpty(filtro.NomeDocumentoIntegrador))
                        {
                            // Where is deferred, so each Count() and foreach below re-runs the
                            // filter over PlanosDePagamentoMercado. The filter does not read
                            // OidTipoDocumentoPlano, so the same items come back each time.
                            listPlanoPagamentoECommerce = mercado.PlanosDePagamentoMercado.Where(x => x.NomeDocumentoIntegrador == filtro.NomeDocumentoIntegrador && !(x.MaximoParcelas < filtro.MaximoParcelas));
                            if (listPlanoPagamentoECommerce == null || listPlanoPagamentoECommerce.Count() == 0)
                                listPlanoPagamentoECommerce = mercado.PlanosDePagamentoMercado.Where(x => x.NomeDocumentoIntegrador == "[PADRAO]" && !(x.MaximoParcelas < filtro.MaximoParcelas));                            

                            if (listPlanoPagamentoECommerce != null && listPlanoPagamentoECommerce.Count() > 0)
                            {
                                foreach (var item in listPlanoPagamentoECommerce)
                                {
                                    // The field is set on the market's own plan entities before
                                    // mapping so that the contracts carry it; each kept plan costs
                                    // one repository call.
                                    item.OidTipoDocumentoPlano = PlanoDePagamento.Repository.ObterOidTipoDocumentoPlano(item.OidPlanodePagamento);
                                }
                                resultado.PlanosDePagamentoMercado = listPlanoPagamentoECommerce.TransformList<PlanoDePagamentoECommerceContract>();
                            }

                            // In this branch a market is added only when at least one plan
                            // survived the filter.
                            if (resultado.PlanosDePagamentoMercado != null && resultado.PlanosDePagamentoMercado.Count > 0)
                                retorno.Add(resultado);
                        }
                        else
                        {
                            // Without a document name, plans need MaximoParcelas of at least
                            // filtro.MaximoParcelas, or of at least 0 when filtro is null, and
                            // there is no "[PADRAO]" fallback.
                            listPlanoPagamentoECommerce = mercado.PlanosDePagamentoMercado.Where(x => x.MaximoParcelas >= (filtro != null ? filtro.MaximoParcelas : 0));

                            foreach (var item in listPlanoPagamentoECommerce)
                            {
                                item.OidTipoDocumentoPlano = PlanoDePagamento.Repository.ObterOidTipoDocumentoPlano(item.OidPlanodePagamento);
                            }

                            if (listPlanoPagamentoECommerce != null && listPlanoPagamentoECommerce.Count() > 0)
                                resultado.PlanosDePagamentoMercado = listPlanoPagamentoECommerce.TransformList<PlanoDePagamentoECommerceContract>();

                            // Here the market is added even when no plan survived, with the empty
                            // list set at construction.
                            retorno.Add(resultado);
                        }
                    }
                }

                return new Result<IList<MapeamentoPlanoDePagamentoECommerceContract>> { HasError = false, Data = retorno, Error = null };
            }
            catch (Exception ex)
            {
                return new Result<IList<MapeamentoPlanoDePagamentoECommerceContract>> { HasError = true, Error = new Error { UserMessage = ex.Message } };
            }
        }

        public Result<MetodoMapeamentoDocumentoECommerceContract> ObterMetodoMapeamentoDocumentoECommerce(int idMercadoERP)
        {
            try
            {
                MetodoMapeamentoDocumentoECommerceContract retorno = new();

                // The count of e-commerce payment plans linked to the given ERP market decides
                // which mapping the caller should use.
                int quantidade = DomainBaseRepository<PlanoDePagamentoECommerce, Domain.Orcamento.Interfaces.Repositories.Financeiro.IPlanoDePagamentoECommerceRepository>.Repository.ObterQuantidadePlanosPagamentoECommercePorMercado(idMercadoERP);
                // Any count above zero selects plan-based mapping and zero selects payment-method
                // mapping, so exactly one flag is true; a count of 3 gives UtilizarPlanoPagamento
                // true and UtilizarFormaPagamento false.
                if (quantidade > 0)
                {
                    retorno.UtilizarPlanoPagamento = true;
                    retorno.UtilizarFormaPagamento = false;
                }
                else
                {
                    retorno.UtilizarPlanoPagamento = false;
                    retorno.UtilizarFormaPagamento = true;
                }

                return new Result<MetodoMapeamentoDocumentoECommerceContract> { HasError = false, Data = retorno, Error = null };
            }
            catch (Exception ex)
            {
                // On error Data is set to null explicitly, so neither flag is available and
                // callers must check HasError first.
                return new Result<MetodoMapeamentoDocumentoECommerceContract> { HasError = true, Data = null, Error = new Error { UserMessage = ex.Message } };
            }
        }

        #endregion Métodos Públicos
    }
}
