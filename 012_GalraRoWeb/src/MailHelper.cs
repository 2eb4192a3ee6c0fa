/*
 * Builds one mail message and sends it with settings chosen at send time. The constructors store
 * the server, port and an optional domain and account. The message is created lazily on first use
 * of any message member, with an HTML body by default. Every Send builds a new SmtpClient from the
 * stored settings and the optional DeliveryMethod, Timeout and UseDefaultCredentials values. It
 * adds credentials only when both user and password are set, then sends synchronously or
 * asynchronously. The message is never reset, so recipients and attachments carry over to later
 * sends.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace GalraRo.Web {
    public class MailHelper {
        private readonly string _domain;
        private readonly string _password;
        /// <summary>
        /// 25 is kept when the constructor gets port 0; any other value, negative ones included,
        /// replaces it.
        /// </summary>
        private readonly int _port = 25;
        private readonly string _user;
        private MailMessage mailMessage;
        private readonly string smtpServer;

        public MailHelper(string smtpserver)
            : this(smtpserver, 0, null, null, null) {}

        public MailHelper(string smtpserver, int port, string domain, string user, string password) {
            smtpServer = smtpserver;
            _user = user;
            _password = password;
            _domain = domain;
            if (port != 0)
                _port = port;
        }

        /// <summary>
        /// Passes a null domain, so credentials from this constructor are never domain-qualified.
        /// </summary>
        public MailHelper(string smtpserver, int port, string user, string password, bool enableSsl)
            : this(smtpserver, port, null, user, password) {
            EnableSsl = enableSsl;
        }

        public Attachment Attachment {
            // Write-only: each assignment appends another attachment.
            set { MailMessage.Attachments.Add(value); }
        }

        public string BCC {
            set {
                if (!string.IsNullOrEmpty(value))
                    MailMessage.Bcc.Add(value);
            }
        }

        public string Body {
            get { return MailMessage.Body; }
            set { MailMessage.Body = value; }
        }

        public Encoding BodyEncoding {
            get { return MailMessage.BodyEncoding; }
            set { MailMessage.BodyEncoding = value; }
        }

        public string CC {
            set {
                if (!string.IsNullOrEmpty(value))
                    MailMessage.CC.Add(value);
            }
        }

        public SmtpDeliveryMethod? DeliveryMethod { get; set; }

        public bool EnableSsl { get; set; }

        public string FromAddress {
            get {
                string result = null;
                if (MailMessage.From != null) {
                    result = MailMessage.From.Address;
                }
                return result;
            }
            set {
                // Only the first assignment takes effect; later values are ignored while From is
                // set.
                if (MailMessage.From == null)
                    MailMessage.From = new MailAddress(value);
            }
        }

        public bool IsBodyHtml {
            get { return MailMessage.IsBodyHtml; }
            set { MailMessage.IsBodyHtml = value; }
        }

        public string Subject {
            get { return MailMessage.Subject; }
            set { MailMessage.Subject = value; }
        }

        public int? Timeout { get; set; }

        public bool? UseDefaultCredentials { get; set; }

        private MailMessage MailMessage {
            get {
                if (mailMessage == null) {
                    mailMessage = new MailMessage();
                    // HTML is the default, so plain text needs IsBodyHtml set to false explicitly.
                    mailMessage.IsBodyHtml = true;
                }
                return mailMessage;
            }
        }

        public void AddAttach(List<Attachment> attachs) {
            if (attachs == null)
                return;
            foreach (Attachment attach in attachs)
                Attachment = attach;
        }

        public void AddTo(string to) {
            if (string.IsNullOrEmpty(to))
                return;
            foreach (string email in to.Split(';')) {
                AddToAddress(email.Trim());
            }
        }

        public void AddToAddress(string to) {
            // MailAddressCollection.Add also accepts a comma-separated list in a single string.
            MailMessage.To.Add(to);
        }

        public void Send() {
            Send(false);
        }

        public void Send(bool smtpRequiresLogin) {
            Send(smtpRequiresLogin, false);
        }

        public void Send(bool smtpRequiresLogin, bool async) {
            // A new client per call means property changes made between sends apply to the next
            // send.
            var smtpClient = new SmtpClient(smtpServer, _port)
                             {
                                 EnableSsl = EnableSsl
                             };
            if (DeliveryMethod.HasValue)
                smtpClient.DeliveryMethod = DeliveryMethod.Value;
            if (Timeout.HasValue)
                smtpClient.Timeout = Timeout.Value;
            if (UseDefaultCredentials.HasValue)
                smtpClient.UseDefaultCredentials = UseDefaultCredentials.Value;
            if (!string.IsNullOrEmpty(_user) && !string.IsNullOrEmpty(_password)) {
                // The domain-qualified form is used only when a domain was given to the
                // five-argument constructor.
                NetworkCredential credentials = string.IsNullOrEmpty(_domain)
                                                    ? new NetworkCredential(_user, _password)
                                                    : new NetworkCredential(_user, _password, _domain);

                // With smtpRequiresLogin, the credentials are registered in a CredentialCache for
                // this host and port under the LOGIN scheme. Otherwise the plain credential is
                // offered for whatever scheme the server asks for.
                if (smtpRequiresLogin) {
                    var credentialCache = new CredentialCache();
                    credentialCache.Add(smtpServer, _port, "LOGIN", credentials);
                    smtpClient.Credentials = credentialCache;
                }
                else
                    smtpClient.Credentials = credentials;
            }

            // The async path returns at once, and completion is reported to
            // smtpClient_SendCompleted.
            if (async) {
                smtpClient.SendCompleted += smtpClient_SendCompleted;
                smtpClient.SendAsync(mailMessage, null);
            }
            else
                smtpClient.Send(MailMessage);
        }

        public void SendAsync() {
            Send(false, true);
        }

        /// <summary>
        /// Receives the SendAsync completion. The UserState it reads is whatever was passed as the
        /// second SendAsync argument.
        /// </summary>
        private void smtpClient_SendCompleted(object sender, AsyncCompletedEventArgs e) {
            if (e.Error != null && e.UserState != null) {
                var mailMessage = (MailMessage) e.UserState;
                string aux1 = string.Empty;
                aux1 = mailMessage.To.Aggregate(aux1, (current, destino) => current + destino.Address + ",");
                string aux2 = string.Empty;
                aux2 = mailMessage.CC.Aggregate(aux1, (current, destino) => current + destino.Address + ",");
            }
            else if (!e.Cancelled) {
                var mailMessage = (MailMessage) e.UserState;
            }
        }
    }
}
