/*
 * Links a Promocao to a payment form and a document type. Codes above 100000 count as external
 * integration codes. They are translated through Aditivo lookups into internal codes before the
 * entity is loaded, while lower codes are loaded directly. When no translation exists, the miss is
 * logged at Info level and the property becomes null. DefinirFormaPagamento must run before
 * DefinirTipoDocumento, which does nothing while FormaPagamento is null.
 */
using Common.Logging;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Infrastructure.Data.Contratos.Vendas;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Produto.Preco
{
    public class PromocaoPlano
    {
        /// <summary>
        /// Created on first use through the Logger property.
        /// </summary>
        private ILog _logger;
        protected PromocaoPlano()
        {
        }

        public PromocaoPlano(GalraRo.Entidades.Produto.Preco.Promocao promocao)
        {
            this.Promocao = promocao;
            // Takes a new OID from ControlaOID, keyed by this type's name, at construction.
            this.Codigo = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(this.GetType().Name);
        }

        public virtual ILog Logger
        {
            get { return _logger ?? (_logger = LogManager.GetLogger<PromocaoPlano>()); }
        }
        public virtual int Codigo { get; set; }
        public virtual GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.FormaPagamento FormaPagamento { get; set; }
        public virtual Promocao Promocao { get; set; }
        public virtual GalraRo.Entidades.Comum.Item TipoDocumento { get; set; }

        public virtual void DefinirFormaPagamento(int codigoFormaPagamento)
        {
            GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.FormaPagamento formaPagamento = null;
            // The comparison is strict: 100001 goes through translation, while 100000 is loaded as
            // an internal code.
            if (codigoFormaPagamento > 100000)
            {
                int formaPagamentoExterna = DomainBaseRepository<Entidades.Comum.Aditivo, IAditivoRepository>.Repository.ObterCodigoItemPorTipo(codigoFormaPagamento, (int)GalraRo.Comum.CodigosAditivo.CodigoParaIntegracaoExternaFormaPagamento);
                // A translated code of zero or less means no mapping exists.
                if (formaPagamentoExterna > 0)
                {
                    int codigo = formaPagamentoExterna;
                    formaPagamento = DomainBaseNoRules<GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.FormaPagamento, IFormaPagamentoRepository>.Repository.Obter(codigo);
                }
                else
                {
                    Logger.Info(string.Format("Data/hora:{0} Não foi encontrado relacionamento para a Forma de Pagamento código {1}", System.DateTime.Now, codigoFormaPagamento));
                }
            }
            else
            {
                formaPagamento = DomainBaseNoRules<GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.FormaPagamento, IFormaPagamentoRepository>.Repository.Obter(codigoFormaPagamento);
            }
            // Assigned even when null, so a failed lookup clears any earlier payment form.
            this.FormaPagamento = formaPagamento;
        }

        public virtual void DefinirTipoDocumento(int codigoTipoDocumento)
        {
            // Without a payment form, TipoDocumento keeps whatever value it already had.
            if (this.FormaPagamento == null) return;
            Item tipoDocumento = null;
            // Uses the same strict threshold as the payment form: only codes above 100000 are
            // translated.
            if (codigoTipoDocumento > 100000)
            {
                int tipoDocumentoExterna = DomainBaseRepository<Entidades.Comum.Aditivo, IAditivoRepository>.Repository.
                                            ObterCodigoItemPorTipo(codigoTipoDocumento, (int)GalraRo.Comum.CodigosAditivo.CodigoParaIntegracaoExternaTipoDocumentomento);
                if (tipoDocumentoExterna > 0)
                {
                    int codigo = tipoDocumentoExterna;
                    tipoDocumento = DomainBaseNoRules<GalraRo.Entidades.Financeiro.TipoDocumento, ITipoDocumentoRepository>.Repository.Obter(codigo);
                }
                else
                {
                    // When no document type mapping exists, it tries the card administrator
                    // mapping for the same code before giving up.
                    tipoDocumentoExterna = DomainBaseRepository<Entidades.Comum.Aditivo, IAditivoRepository>.Repository.
                                           ObterCodigoItemPorTipo(codigoTipoDocumento, (int)GalraRo.Comum.CodigosAditivo.CodigoParaIntegracaoExternaAdministradoraCartao);

                    if (tipoDocumentoExterna > 0)
                    {
                        int codigo = tipoDocumentoExterna;
                        tipoDocumento = DomainBaseNoRules<GalraRo.Entidades.Financeiro.TipoDocumento, ITipoDocumentoRepository>.Repository.Obter(codigo);
                    }
                    else
                    {
                        Logger.Info(string.Format("Data/hora:{0} Não foi encontrado relacionamento para a Tipo de Documento código {1}", System.DateTime.Now, codigoTipoDocumento));
                    }
                }
            }
            else
            {
                tipoDocumento = DomainBaseNoRules<GalraRo.Entidades.Financeiro.TipoDocumento, ITipoDocumentoRepository>.Repository.Obter(codigoTipoDocumento);
            }
            // Assigned even when null, replacing any earlier document type.
            this.TipoDocumento = tipoDocumento;
        }
    }
}
