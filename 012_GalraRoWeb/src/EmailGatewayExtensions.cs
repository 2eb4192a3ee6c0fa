/*
 * Fluent wrappers over EmailGateway. Each one sets a single property or calls a single method and
 * returns the same instance, so a message can be built in one chained expression and then sent.
 * They hold no state of their own, and validation and the adding of recipients follow the
 * gateway's setters.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Web {
    public static class EmailGatewayExtensions {
        public static EmailGateway Attach(this EmailGateway emailGateway, string fileName, byte[] bytes) {
            emailGateway.AddAttachment(fileName, bytes);
            return emailGateway;
        }

        public static EmailGateway Bcc(this EmailGateway emailGateway, string bcc) {
            emailGateway.Bcc = bcc;
            return emailGateway;
        }

        /// <summary>
        /// A null list leaves Bcc untouched. Otherwise the list is joined with commas and assigned
        /// once, so the gateway's comma-splitting check validates every address.
        /// </summary>
        public static EmailGateway BccList(this EmailGateway emailGateway, IList<string> bccList) {
            if (bccList != null) {
                string emails = bccList.Join(",", true);
                emailGateway.Bcc = emails;
            }
            return emailGateway;
        }

        public static EmailGateway Body(this EmailGateway emailGateway, string body) {
            emailGateway.Body = body;
            return emailGateway;
        }

        public static EmailGateway CC(this EmailGateway emailGateway, string cc) {
            emailGateway.CC = cc;
            return emailGateway;
        }

        /// <summary>
        /// Same pattern as BccList: a null list changes nothing, and a non-null one is joined and
        /// validated address by address.
        /// </summary>
        public static EmailGateway CCList(this EmailGateway emailGateway, IList<string> ccList) {
            if (ccList != null) {
                string emails = ccList.Join(",", true);
                emailGateway.CC = emails;
            }
            return emailGateway;
        }

        /// <summary>
        /// An empty password returns at once. An empty user name is then dropped by SetCredentials
        /// itself, so both values are needed before any credentials change.
        /// </summary>
        public static EmailGateway Credentials(this EmailGateway emailGateway, string userName, string password) {
            if (string.IsNullOrEmpty(password))
                return emailGateway;
            emailGateway.SetCredentials(userName, password);
            return emailGateway;
        }

        public static EmailGateway From(this EmailGateway emailGateway, string from) {
            emailGateway.From = from;
            return emailGateway;
        }

        /// <summary>
        /// Sets the HTML flag before the body. A later call to Body replaces the text but leaves
        /// the flag on.
        /// </summary>
        public static EmailGateway Html(this EmailGateway emailGateway, string html) {
            emailGateway.IsBodyHtml = true;
            emailGateway.Body = html;
            return emailGateway;
        }

        /// <summary>
        /// With no argument this turns SSL on. Ssl(false) is what makes the gateway's Send retry
        /// with SSL after a failure.
        /// </summary>
        public static EmailGateway Ssl(this EmailGateway emailGateway, bool ssl = true) {
            emailGateway.EnableSsl = ssl;
            return emailGateway;
        }

        public static EmailGateway Subject(this EmailGateway emailGateway, string subject) {
            emailGateway.Subject = subject;
            return emailGateway;
        }

        /// <summary>
        /// Each call adds recipients to those already set and does not replace them.
        /// </summary>
        public static EmailGateway To(this EmailGateway emailGateway, string addresses) {
            emailGateway.To = addresses;
            return emailGateway;
        }
    }
}
