/*
 * Records follow-up entries and authorizes payment of a duplicate for an invoice through a Fenix
 * document-of-origin object, turning any message it leaves in LogUsuario into a
 * DomainLayerException. Also emails alerts about invoices awaiting payment authorization: it
 * records one follow-up per invoice, sends one rendered template per recipient address, then sends
 * a summary to the administrator. Both alert methods share a static cache of email settings,
 * loaded lazily from whichever repository reaches it first.
 */
extern alias GalraRoTemplate;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Financeiro.Dominio;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRoTemplate::GalraRo.Template.NVelocity;
using GalraRo.Web;

namespace GalraRo.Financeiro.Dominio.Regras.Fenix
{
    public class AutorizacaoContasPagarRules : IAutorizacaoContasPagarRules
    {
        /// <summary>
        /// Static, so every instance shares it; a null lookup result leaves it empty and the lookup
        /// is tried again on the next call.
        /// </summary>
        private static ConfiguracaoEmail _configuracaoEmail;
        private const string DocOrigemClasse = "DocDeOrigem";
        private const string ContaAPagarClasse = "ContaAPagar";

        #region Métodos públicos

        /// <summary>
        /// Inserir Acompanhamento
        /// </summary>
        /// <param name="idNotaFiscal">Nota Fiscal</param>
        /// <param name="observacao">Observacao a ser inserida no acompanhamento</param>
        public void InserirAcompanhamento(int idNotaFiscal, string observacao)
        {
            // The Fenix instance is dynamic, so its members are resolved only at run time.
            var context = FenixSession.GetCurrent();

            dynamic docOrigem = context.ObterInstancia(DocOrigemClasse);
            // The instance must be bound to the invoice id before any operation on it.
            docOrigem.DefinirOID(idNotaFiscal);
            // Tagged "MANUAL"; the service variant below uses "EMAIL" instead.
            var acompanhamento = docOrigem.InserirAcompanhamento(observacao, "MANUAL");

            // Fenix reports failure through LogUsuario rather than by throwing, so any non-empty
            // text becomes the exception message.
            if (!string.IsNullOrEmpty(docOrigem.LogUsuario))
            {
                throw new DomainLayerException(docOrigem.LogUsuario);
            }
        }

        /// <summary>
        /// Inserir Acompanhamento
        /// </summary>
        /// <param name="idNotaFiscal">Nota Fiscal</param>
        /// <param name="observacao">Observacao a ser inserida no acompanhamento</param>
        public void InserirAcompanhamentoServico(int idNotaFiscal, string observacao)
        {
            var context = FenixSession.GetCurrent();

            dynamic docOrigem = context.ObterInstancia(DocOrigemClasse);
            docOrigem.DefinirOID(idNotaFiscal);
            var acompanhamento = docOrigem.InserirAcompanhamento(observacao, "EMAIL");

            if (!string.IsNullOrEmpty(docOrigem.LogUsuario))
            {
                throw new DomainLayerException(docOrigem.LogUsuario);
            }
        }

        public void AutorizarPagamentoDuplicata(int idNotaFiscal)
        {
            var context = FenixSession.GetCurrent();

            dynamic docOrigem = context.ObterInstancia(DocOrigemClasse);
            docOrigem.DefinirOID(idNotaFiscal);
            // The returned value is not checked; only LogUsuario decides whether the call failed.
            var autorizouDuplicataPagamento = docOrigem.AutorizarPagamento();

            if (!string.IsNullOrEmpty(docOrigem.LogUsuario))
            {
                throw new DomainLayerException(docOrigem.LogUsuario);
            }
        }

        public void EnviarAlerta()
        {
            if (_configuracaoEmail == null)
            {
                _configuracaoEmail = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterDadosConfiguracaoEmailFinanceiro();
            }

            // Without settings nothing is sent, and the administrator alert is skipped as well.
            if (_configuracaoEmail == null)
                return;

            var listaNotasAlerta = DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.ConsultarNotaEnvioAlerta();
            if (listaNotasAlerta == null || !listaNotasAlerta.Any())
                return;

            // One group per distinct Email, for example three invoices across two addresses give
            // three follow-ups and two emails.
            var groupNotaFiscalAlerta = listaNotasAlerta.GroupBy(g => g.Email);

            // Follow-ups are written for every invoice before any email goes out, so a failed send
            // leaves them recorded.
            foreach (var nota in listaNotasAlerta)
            {
                DomainBaseRepository<Acompanhamento, IAcompanhamentoRepository>.Repository.Gravar(TipoAcompanhamento.ENVIADO_ALERTA_POR_EMAIL_PELA_FALTA_DE_AUTORIZACAO_CP, nota.OidContaPagar, nota.Email);
            }


            foreach (var group in groupNotaFiscalAlerta)
            {
                // The template is loaded again for each group, so each email lists only that
                // recipient's invoices.
                var template = TemplateEngine.FromTemplateFolder("emailAlertaNota.template");
                var list = group.ToList();
                template.AddParameter("notas", list);
                var strMensagem = template.ToString();

                // Port is converted with ToInt32; SSL, an HTML body, a 10-second timeout and the
                // stored credentials are used.
                var email = new MailHelper(_configuracaoEmail.Servidor, _configuracaoEmail.Porta.ToInt32(), null, _configuracaoEmail.Usuario, _configuracaoEmail.Senha)
                {
                    FromAddress = _configuracaoEmail.EmailAdministrador,
                    Subject = _configuracaoEmail.Assunto,
                    Body = strMensagem,
                    EnableSsl = true,
                    IsBodyHtml	= true,
                    DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network,
                    Timeout = 10000,
                    UseDefaultCredentials = false,
                };

                email.AddTo(group.Key);
                
                email.Send(false);
            }

            // Reached only when settings exist and at least one invoice needed an alert.
            EnviarAlertaAdministrador();
        }

        public void EnviarAlertaAdministrador()
        {
            // A separate query through the authorization repository, so this method also works
            // when called on its own.
            var listaNotasAlerta = DomainBase<NotaFiscal, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>.Repository.ConsultarNotaEnvioAlerta();
            if (listaNotasAlerta == null || !listaNotasAlerta.Any())
                return;

            // Fills the shared cache from this repository only if it is still empty.
            _configuracaoEmail = _configuracaoEmail ?? ObjectFactory.GetObject<IAutorizacaoContasPagarRepository>().ConsultarConfiguracaoEmail();
            if (_configuracaoEmail == null)
                return;
            var template = TemplateEngine.FromTemplateFolder("emailAlertaNota.template");
            var list = listaNotasAlerta.ToList();
            template.AddParameter("notas", list);
            var strMensagem = template.ToString();

            var email = new MailHelper(_configuracaoEmail.Servidor, _configuracaoEmail.Porta.ToInt32(), null, _configuracaoEmail.Usuario, _configuracaoEmail.Senha)
            {
                FromAddress = _configuracaoEmail.EmailAdministrador,
                Subject = "Serviço de Alerta está ativo.",
                Body = strMensagem,
                EnableSsl = true,
                IsBodyHtml = true,
                DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network,
                Timeout = 10000,
                UseDefaultCredentials = false,
            };

            email.AddTo(_configuracaoEmail.EmailAdministrador);

            email.Send(false);
        }
        #endregion
    }
}
