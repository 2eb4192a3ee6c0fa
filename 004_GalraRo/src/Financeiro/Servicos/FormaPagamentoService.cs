/*
 * Serves payment-method and document-type lookups by mapping repository entities to contracts, and
 * also runs an e-commerce mapping query wrapped in a Result. The plain list methods let exceptions
 * through and return null when the repository does. The mapping method turns any exception into
 * HasError with its message. ListarTiposDocumentoPorFormaPagamentos uses the same repository call
 * as ListarTiposDocumentoPorFormaPagamento, once per distinct id.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Financeiro.Servicos;
using GalraRo.Integracao;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Financeiro.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class FormaPagamentoService : IFormaPagamentoService
    {
        #region Métodos Públicos
        public IList<FormaPagamentoContract> Listar()
        {
            // The fully qualified FENIX FormaPagamento entity is what the repository is bound to;
            // the mapped list is null if the repository returns null.
            return DomainBaseNoRules<Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.FormaPagamento, IFormaPagamentoRepository>.Repository.Listar()?.TransformList<FormaPagamentoContract>();
        }

        public IList<TipoDocumentoContract> ListarTiposDocumento(int codigoFormaPagamento)
        {
            return DomainBaseNoRules<TipoDocumento, ITipoDocumentoRepository>.Repository.Listar(codigoFormaPagamento)?.TransformList<TipoDocumentoContract>();
        }

        public Result<IList<MapeamentoFormaPagamentoTipoDocumentoECommerceContract>> ObterMapeamentoFormaPagamentoTipoDocumentoECommerce(FiltroMapeamentoFormaPagamentoTipoDocumentoECommerceContract filtro)
        {
            try
            {
                // A platform of zero or less skips the enum check and reaches the repository
                // unchanged. filtro is not null-checked, so a null filtro throws here and comes
                // back as an error Result.
                if (filtro.OidPlataforma > 0)
                    if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), filtro.OidPlataforma))
                        throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{filtro.OidPlataforma}] informado.");

                // The repository already returns contracts, so no mapping step follows.
                IList<MapeamentoFormaPagamentoTipoDocumentoECommerceContract> retorno = DomainBaseRepository<Domain.Orcamento.Entities.NH.Financeiro.TipoPagamentoECommerce, Domain.Orcamento.Interfaces.Repositories.Financeiro.ITipoPagamentoECommerceRepository>.Repository.ObterMapeamentoFormaPagamentoTipoDocumentoECommerce(filtro);
                return new Result<IList<MapeamentoFormaPagamentoTipoDocumentoECommerceContract>> { HasError = false, Data = retorno, Error = null };
            }
            catch (Exception ex)
            {
                return new Result<IList<MapeamentoFormaPagamentoTipoDocumentoECommerceContract>> { HasError = true, Error = new Error { UserMessage = ex.Message } };
            }
        }

        public IList<TipoDocumentoContract> ListarTiposDocumentoPorFormaPagamento(int oidFormaDePagamento, bool somenteTransacaoCieloLio)
        {
            return DomainBaseNoRules<TipoDocumento, ITipoDocumentoRepository>.Repository.ListarPorFormaPagamento(oidFormaDePagamento, somenteTransacaoCieloLio)?.TransformList<TipoDocumentoContract>();
        }

        /// <summary>
        /// Returns one entry per input id, in input order, including repeats. A repeated id reuses
        /// the list fetched for its first occurrence, so the repository is queried once per
        /// distinct id. For [3, 5, 3] there are two queries and three entries, and the third entry
        /// shares the first entry's list object. A null oidFormaDePagamentos throws at the foreach.
        /// </summary>
        public IList<TipoDocumentoListContract> ListarTiposDocumentoPorFormaPagamentos(List<int> oidFormaDePagamentos, bool somenteTransacaoCieloLio)
        {
            IList<TipoDocumentoListContract> retorno = new List<TipoDocumentoListContract>();

            foreach (int oidFormaDePagamento in oidFormaDePagamentos)
            {
                retorno.Add(new TipoDocumentoListContract
                {
                    OidFormaDePagamento = oidFormaDePagamento,
                    TipoDocumentoList = (!retorno.Any(x => x.OidFormaDePagamento == oidFormaDePagamento) ? DomainBaseNoRules<TipoDocumento, ITipoDocumentoRepository>.Repository.ListarPorFormaPagamento(oidFormaDePagamento, somenteTransacaoCieloLio)?.TransformList<TipoDocumentoContract>() : retorno.Where(x => x.OidFormaDePagamento == oidFormaDePagamento).First().TipoDocumentoList)
                });
            }

            return retorno;
        }

        #endregion Métodos Públicos
    }
}
