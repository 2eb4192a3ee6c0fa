/*
 * Wraps one SmtpClient and one MailMessage that live as long as the gateway. The properties and
 * AddAttachment fill in the message, SetCredentials and EnableSsl configure the client, and Send
 * validates the message and then delivers it. The To, CC, Bcc and From setters check every
 * comma-separated address first and throw a DomainLayerException that lists all the bad ones. The
 * To, CC and Bcc setters add to the existing list, so assigning twice collects more recipients
 * instead of replacing them. Dispose releases the client and the message, and with the message its
 * attachment streams.
 */
using System;
using System.Net.Mail;
using System.Text;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Validators;
using System.Net;
using System.IO;

namespace GalraRo.Web {
    public class EmailGateway : IDisposable {
        private readonly MailMessage _mailMessage;
        private readonly SmtpClient _smtpClient;

        public EmailGateway(string host, int? port) {
            // A port that is null, zero or negative falls back to the host-only SmtpClient
            // constructor, which leaves the port to SmtpClient's own default.
            _smtpClient = port.HasValue && port.Value > 0
                              ? new SmtpClient(host, port.Value)
                              : new SmtpClient(host);

            // SSL starts on. Send retries only when SSL is off, so a caller must turn it off
            // through EnableSsl to get the fallback.
            _smtpClient.EnableSsl = true;
            _smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

            _mailMessage = new MailMessage();
        }

        public EmailGateway(string host)
            : this(host, null) {}

        public string Bcc {
            get { return _mailMessage.Bcc.ToString(); }
            set {
                // An empty value is ignored, so this setter can't clear Bcc, and every non-empty
                // value adds to the addresses already there.
                if (string.IsNullOrEmpty(value))
                    return;
                ValidateEmails(value);
                _mailMessage.Bcc.Add(value);
            }
        }

        public string Body {
            get { return _mailMessage.Body; }
            set { _mailMessage.Body = value; }
        }

        public string CC {
            get { return _mailMessage.CC.ToString(); }
            set {
                if (string.IsNullOrEmpty(value))
                    return;
                ValidateEmails(value);
                _mailMessage.CC.Add(value);
            }
        }

        public bool EnableSsl {
            get { return _smtpClient.EnableSsl; }
            set { _smtpClient.EnableSsl = value; }
        }

        public string From {
            get { return _mailMessage.From.Address; }
            set {
                // A null or empty value passes ValidateEmails unchecked, so it is the MailAddress
                // constructor that rejects it.
                ValidateEmails(value);
                _mailMessage.From = new MailAddress(value);
            }
        }

        public bool IsBodyHtml {
            get { return _mailMessage.IsBodyHtml; }
            set { _mailMessage.IsBodyHtml = value; }
        }

        public string Subject {
            get { return _mailMessage.Subject; }
            set { _mailMessage.Subject = value; }
        }

        public string To {
            get { return _mailMessage.To.ToString(); }
            set {
                // Unlike CC and Bcc there is no empty check here, so an empty value skips
                // validation and is refused by MailAddressCollection.Add.
                ValidateEmails(value);
                _mailMessage.To.Add(value);
            }
        }

        public void Dispose() {
            _smtpClient?.Dispose();
            _mailMessage?.Dispose();
        }

        public void AddAttachment(string fileName, byte[] bytes) {
            // The attachment owns the MemoryStream, and disposing the message in Dispose releases
            // it.
            var ms = new MemoryStream(bytes);
            _mailMessage.Attachments.Add(new Attachment(ms, fileName));
        }

        public static EmailGateway New(string host, int port) {
            return new EmailGateway(host, port);
        }

        public static EmailGateway New(string host) {
            return new EmailGateway(host);
        }

        /// <summary>
        ///     Tenta enviar com a configuração de SSL atual. Caso falhe sem SSL, ativa o SSL e tenta novamente.
        /// </summary>
        public void Send() {
            // Validation runs before any network attempt, so a message with missing fields never
            // reaches the server.
            Validate();
            try {
                _smtpClient.Send(_mailMessage);
            }
            catch {
                // When SSL was already on, the original exception is rethrown unchanged and there
                // is no retry.
                if (_smtpClient.EnableSsl)
                    throw;
                // Flipping from false turns SSL on, and it stays on for later Send calls. If the
                // second attempt fails, its exception leaves the catch block.
                _smtpClient.EnableSsl = !_smtpClient.EnableSsl;
                _smtpClient.Send(_mailMessage);
            }
        }

        public void SetCredentials(string userName, string password) {
            // Both values must be non-empty, or the client keeps whatever credentials it already
            // had.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                return;
            _smtpClient.UseDefaultCredentials = false;
            _smtpClient.Credentials = new NetworkCredential(userName, password);
        }

        private void Validate() {
            // Gathers every missing field, one line each, so one exception reports them all. For
            // example, a message with no subject and no body produces two lines.
            var sb = new StringBuilder();
            if (_mailMessage.From == null)
                sb.AppendLine("Informe o remetente");
            if (_mailMessage.To.Count == 0)
                sb.AppendLine("Informe o(s) destinatário(s)");
            if (string.IsNullOrEmpty(_mailMessage.Subject))
                sb.AppendLine("Informe o assunto");
            if (string.IsNullOrEmpty(_mailMessage.Body))
                sb.AppendLine("Informe a mensagem");
            if (sb.Length > 0)
                throw new DomainLayerException(sb.ToString());
        }

        private void ValidateEmails(string value) {
            if (string.IsNullOrEmpty(value))
                return;

            // Each comma-separated part is trimmed before it is validated, but the error message
            // quotes it untrimmed.
            string[] emails = value.Split(',');
            if (emails.Length == 0)
                return;

            var sb = new StringBuilder();
            foreach (string email in emails) {
                if (!EmailValidator.Validate(email.Trim()))
                    sb.AppendLine(string.Format("O e-mail {0} é inválido", email));
            }

            if (sb.Length > 0)
                throw new DomainLayerException(sb.ToString());
        }
    }
}
