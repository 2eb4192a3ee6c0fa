/*
 * Issues and clears the forms-authentication cookie. Authenticate encrypts a ticket for the user
 * name and adds it as a response cookie, which can be limited to a domain and made persistent.
 * SignOut abandons the session and clears forms authentication. When asked, it also builds a
 * logout URL that returns to the current site's root, and SignOutAndRedirect wraps that URL in a
 * redirect.
 */
using GalraRo.Core.Security;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace GalraRo.Web
{
    public static class AuthenticationHelper
    {
        public static void Authenticate(string user)
        {
            Authenticate(user, false, null);
        }

        public static void Authenticate(string user, string domain)
        {
            Authenticate(user, false, domain);
        }

        public static void Authenticate(string user, bool isPersistent, string domain)
        {
            // The ticket always expires 15 days after issue; isPersistent only decides whether the
            // cookie itself gets that expiry too.
            string ticket = FormsAuthentication.Encrypt(
                new FormsAuthenticationTicket(1, user, DateTime.Now, DateTime.Now.AddDays(15), isPersistent, string.Empty, FormsAuthentication.FormsCookiePath));
            var namelessCookie = new HttpCookie(FormsAuthentication.FormsCookieName, ticket);
            if (!string.IsNullOrEmpty(domain))
            {
                namelessCookie.Domain = domain;
            }
            // Without Expires the cookie lasts only for the browser session, though the ticket
            // inside still says 15 days.
            if (isPersistent)
            {
                namelessCookie.Expires = DateTime.Now.AddDays(15);
            }
            HttpContext.Current.Response.Cookies.Add(namelessCookie);
        }

        public static string SignOut(bool redirectBack = false)
        {
            HttpContext.Current.Session.Abandon();
            FormsAuthentication.SignOut();

            if (!redirectBack)
            {
                return null;
            }

            UriBuilder uriBuilder = new UriBuilder(AuthConfig.LogoutUrl);
            UriBuilder returnSite = new UriBuilder(
                HttpContext.Current.Request.Url.Scheme,
                HttpContext.Current.Request.Url.Host,
                HttpContext.Current.Request.Url.Port);

            // Setting Query replaces any query already present on LogoutUrl.
            uriBuilder.Query = string.Format("ReturnUrl={0}", returnSite);

            return uriBuilder.ToString();
        }

        public static ActionResult SignOutAndRedirect(bool redirectBack = false)
        {
            string redirectUrl = SignOut(redirectBack);

            // Null from SignOut means no redirect was requested, so the caller gets null rather
            // than an ActionResult.
            if (string.IsNullOrEmpty(redirectUrl))
            {
                return null;
            }

            return new RedirectResult(redirectUrl);
        }
    }
}
