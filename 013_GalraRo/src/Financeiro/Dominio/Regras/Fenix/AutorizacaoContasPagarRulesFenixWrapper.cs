/*
 * Authorizes payables and records follow-ups by driving a Fenix session object, and emails payment
 * alerts. The three follow-up and authorization methods share one pattern: get the current Fenix
 * session, create a "DocDeOrigem" instance, bind it to the invoice id, run one operation, and
 * throw its LogUsuario text as a DomainLayerException when it is non-empty. EnviarAlerta loads the
 * email configuration into a static field, adds a history entry to each alert invoice, and sends
 * one email per distinct address. It then calls EnviarAlertaAdministrador, which queries the
 * alerts again and mails the whole list to the administrator.
 */
extern alias GalraRoTemplate;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRoTemplate::GalraRo.Template.NVelocity;
using GalraRo.Web;
using GalraRo.Integracao.Fenix;
using AditivoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Comum.Aditivo, GalraRo.Repositorios.Comum.IAditivoRepository>;
using ContaPagarRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Financeiro.ContaPagar, GalraRo.Repositorios.Financeiro.IContaPagarRepository>;

namespace GalraRo.Financeiro.Dominio.Regras.Fenix
{
    public class AutorizacaoContasPagarRulesFenixWrapper : IAutorizacaoContasPagarRules
    {
        /// <summary>
        /// Static, so it is shared by every instance and by both alert methods. Once non-null it is
        /// never reloaded; while null, each call tries loading it again.
        /// </summary>
        private static ConfiguracaoEmail _configuracaoEmail;
        /// <summary>
        /// Class name passed to ObterInstancia to get the source-document object from the Fenix
        /// context.
        /// </summary>
        private const string DocOrigemClasse = "DocDeOrigem";
        private const string ContaAPagarClasse = "ContaAPagar";

        /// <summary>
        /// Adds a follow-up note tagged "MANUAL" to the invoice's source document.
        /// </summary>
        public void InserirAcompanhamento(int idNotaFiscal, string observacao)
        {
            var context = FenixSession.GetCurrent(true);
            dynamic docOrigem = context.ObterInstancia(DocOrigemClasse, false);
            // Binds the fresh instance to the invoice before any operation, so the call below acts
            // on that invoice.
            docOrigem.DefinirOID(idNotaFiscal);
            var acompanhamentoFinanceiro = docOrigem.InserirAcompanhamento(observacao, "MANUAL");
            // The operation reports user-facing errors through LogUsuario rather than throwing;
            // any non-empty text becomes a DomainLayerException.
            if (!string.IsNullOrEmpty(docOrigem.LogUsuario))
            {
                throw new DomainLayerException(docOrigem.LogUsuario);
            }
        }

        /// <summary>
        /// Same steps as InserirAcompanhamento, but the note is tagged "EMAIL".
        /// </summary>
        public void InserirAcompanhamentoServico(int idNotaFiscal, string observacao)
        {
            var context = FenixSession.GetCurrent(true);
            dynamic docOrigem = context.ObterInstancia(DocOrigemClasse, false);
            docOrigem.DefinirOID(idNotaFiscal);
            var acompanhamentoFinanceiro = docOrigem.InserirAcompanhamento(observacao, "EMAIL");
            if (!string.IsNullOrEmpty(docOrigem.LogUsuario))
            {
                throw new DomainLayerException(docOrigem.LogUsuario);
            }
        }

        /// <summary>
        /// Authorizes payment of the invoice's duplicata through the same
        /// bind-then-check-LogUsuario steps.
        /// </summary>
        public void AutorizarPagamentoDuplicata(int idNotaFiscal)
        {
            var context = FenixSession.GetCurrent(true);
            dynamic docOrigem = context.ObterInstancia(DocOrigemClasse, false);
            docOrigem.DefinirOID(idNotaFiscal);
            var acompanhamentoFinanceiro = docOrigem.AutorizarPagamento();
            if (!string.IsNullOrEmpty(docOrigem.LogUsuario))
            {
                throw new DomainLayerException(docOrigem.LogUsuario);
            }
        }

        public void EnviarAlerta()
        {
            if (_configuracaoEmail == null)
            {
                // Loaded from the Aditivo repository; EnviarAlertaAdministrador loads from another
                // repository, and whichever runs first fills the shared cache.
                _configuracaoEmail = AditivoRepository.Repository.ObterDadosConfiguracaoEmailFinanceiro();
            }

            // Without configuration, nothing is sent and no history is written.
            if (_configuracaoEmail == null)
                return;

            // An empty or null result returns early, so the administrator email is skipped too.
            IList<NotaFiscalAlerta> notasFiscaisAlerta = ContaPagarRepository.Repository.ConsultarNotaEnvioAlerta();
            if (notasFiscaisAlerta == null || !notasFiscaisAlerta.Any())
                return;

            // Grouping is case-sensitive, so "a@x" and "A@x" get separate emails. For example,
            // invoices for a, b and a form two groups: a with two invoices and b with one.
            IEnumerable<IGrouping<string, NotaFiscalAlerta>> emailsGroup = notasFiscaisAlerta.GroupBy(g => g.Email);

            // History is written for every invoice before the first email, so entries exist even
            // if a later send throws.
            foreach (NotaFiscalAlerta notaFiscalAlerta in notasFiscaisAlerta)
            {
                //adiciona observação de envio no histórico da nota fiscal/acompanhamento
                notaFiscalAlerta.AdicionarAcompanhamentoServico(notaFiscalAlerta.Email);
            }

            //envia um único e-mail para cada fornecedor com suas notas
            foreach (IGrouping<string, NotaFiscalAlerta> emailFornecedor in emailsGroup)
            {
                // The template is rebuilt for each group. The name "notas" must match the variable
                // the template reads.
                TemplateEngine te = TemplateEngine.FromTemplateFolder("emailAlertaNota.template");
                List<NotaFiscalAlerta> notas = emailFornecedor.ToList();
                te.AddParameter("notas", notas);

                string body = te.ToString();


                // Port text is converted with ToInt32. Mail uses SSL, an HTML body and the
                // configured subject.
                MailHelper message = new MailHelper(_configuracaoEmail.Servidor,
                                                    _configuracaoEmail.Porta.ToInt32(), null,
                                                    _configuracaoEmail.Usuario,
                                                    _configuracaoEmail.Senha)
                {
                    FromAddress = _configuracaoEmail.EmailAdministrador,
                    Subject = _configuracaoEmail.Assunto,
                    Body = body,
                    EnableSsl=true,
                    IsBodyHtml = true,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Timeout = 10000,//10 segundos
                    UseDefaultCredentials=false
                };
                // Each message has exactly one recipient, the group's address.
                message.AddTo(emailFornecedor.Key);
                message.Send(false);
            }

            //Envia para o administrador informando o envio para os fornecedores
            EnviarAlertaAdministrador();
        }

        public void EnviarAlertaAdministrador()
        {
            // Runs its own query instead of taking EnviarAlerta's list, so it can also be called
            // on its own.
            IList<NotaFiscalAlerta> notasFiscaisAlerta = DomainBase<NotaFiscal,IAutorizacaoContasPagarRepository,IAutorizacaoContasPagarRules>.Repository.ConsultarNotaEnvioAlerta();
            if (notasFiscaisAlerta == null || !notasFiscaisAlerta.Any())
                return;
            // Fills the shared cache only when EnviarAlerta has not already done so.
            _configuracaoEmail = _configuracaoEmail ?? ObjectFactory.GetObject<IAutorizacaoContasPagarRepository>().ConsultarConfiguracaoEmail();
            if (_configuracaoEmail == null)
                return;

            // Uses the same template as the supplier emails, but with every alert invoice in one
            // message.
            TemplateEngine te = TemplateEngine.FromTemplateFolder("emailAlertaNota.template");
            List<NotaFiscalAlerta> notas = notasFiscaisAlerta.ToList();
            te.AddParameter("notas", notas);

            string body = te.ToString();


            MailHelper message = new MailHelper(_configuracaoEmail.Servidor,
                                                _configuracaoEmail.Porta.ToInt32(), null,
                                                _configuracaoEmail.Usuario,
                                                _configuracaoEmail.Senha)
            {
                FromAddress = _configuracaoEmail.EmailAdministrador,
                Subject = "Serviço de Alerta está ativo.",
                Body = body,
                EnableSsl = true,
                IsBodyHtml = true,
                DeliveryMethod = SmtpDeliveryMethod.Network,
                Timeout = 10000,//10 segundos
                UseDefaultCredentials = false
            };
            // The administrator is both sender and recipient.
            message.AddTo(_configuracaoEmail.EmailAdministrador);
            message.Send(false);
        }
    }
}
