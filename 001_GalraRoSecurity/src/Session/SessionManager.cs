/*
 * Keeps per-browser-tab state inside the ASP.NET session. The tab id is read from the request's
 * Items under "x-AbaId", and each tab gets its own dictionary stored in the session under that id.
 * Every typed property goes through AbaStore, which creates that dictionary on first use, so tabs
 * sharing one session do not overwrite each other's logged user, seller or permission flags. When
 * there is no HTTP context, session or tab id, getters return their defaults and setters do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Contexts;

namespace GalraRo.Security.Session
{
    public static class SessionManager
    {
        /// <summary>
        /// Returns null instead of throwing when there is no context or reading Session raises
        /// HttpException; every caller treats null as having no store.
        /// </summary>
        private static HttpSessionState _Session
        {
            get
            {
                var httpContext = HttpContext.Current;
                if (httpContext == null)
                    return null;

                try
                {
                    return httpContext.Session;
                }
                catch (HttpException ex)
                {
                    return null;
                }
            }
        }

        private static string _AbaId
        {
            get
            {
                // Only read here; the value must already be in Items for the request, or no tab
                // store exists.
                return HttpContext.Current?.Items["x-AbaId"] as string;
            }
        }

        public static string AbaId
        {
            get
            {
                return _AbaId;
            }
        }

        private static IDictionary<string, object> AbaStore
        {
            get
            {
                if (_Session == null || String.IsNullOrEmpty(_AbaId))
                    return null;

                // Lazily creates the tab dictionary, so the first getter call for a new tab also
                // writes to the session.
                if (_Session[_AbaId] == null)
                    _Session[_AbaId] = new Dictionary<string, object>();

                return (IDictionary<string, object>)_Session[_AbaId];
            }
        }

        public static string SessionID
        {
            get
            {
                // Null parts become empty strings: tab "3" with session "abc" gives "3_abc", and
                // with no session gives "3_".
                return String.Concat(_AbaId, "_", _Session?.SessionID);
            }
        }

        public static UserCredential UsuarioLogado
        {
            get
            {
                var store = AbaStore;
                // A missing store and a missing key both read as null, so callers cannot tell a
                // logged-out tab from a context without a session.
                if (store == null || !store.ContainsKey("UsuarioLogado"))
                    return null;

                return store["UsuarioLogado"] as UserCredential;
            }
            set
            {
                var store = AbaStore;
                if (store != null)
                {
                    // Without a store the assignment is silently dropped; the same holds for every
                    // setter below.
                    store["UsuarioLogado"] = value;
                }
            }
        }

        public static Object Vendedor
        {
            get
            {
                var store = AbaStore;
                if (store == null || !store.ContainsKey("Vendedor"))
                    return null;

                return store["Vendedor"];
            }
            set
            {
                var store = AbaStore;
                if (store != null)
                {
                    store["Vendedor"] = value;
                }
            }
        }

        public static bool? SessaoVendedorExpirada
        {
            get
            {
                var store = AbaStore;
                // Declared nullable, but the getter never returns null: an absent store, an absent
                // key or a non-bool value all yield false.
                if (store == null || !store.ContainsKey("SessaoVendedorExpirada"))
                    return false;

                return (store["SessaoVendedorExpirada"] as bool?).GetValueOrDefault();
            }
            set
            {
                var store = AbaStore;
                if (store != null)
                {
                    store["SessaoVendedorExpirada"] = value;
                }
            }
        }

        public static bool? AlterarFilial
        {
            get
            {
                var store = AbaStore;
                if (store == null || !store.ContainsKey("AlterarFilial"))
                    return false;

                return (store["AlterarFilial"] as bool?).GetValueOrDefault();
            }
            set
            {
                var store = AbaStore;
                if (store != null)
                {
                    store["AlterarFilial"] = value;
                }
            }
        }

        public static string SiglaFuncionalidade
        {
            get
            {
                var store = AbaStore;
                if (store == null || !store.ContainsKey("SiglaFuncionalidade"))
                    return null;

                return store["SiglaFuncionalidade"] as string;
            }
            set
            {
                var store = AbaStore;
                if (store != null)
                {
                    store["SiglaFuncionalidade"] = value;
                }
            }
        }

        public static string SiglaAcao
        {
            get
            {
                var store = AbaStore;
                if (store == null || !store.ContainsKey("SiglaAcao"))
                    return null;

                return store["SiglaAcao"] as string;
            }
            set
            {
                var store = AbaStore;
                if (store != null)
                {
                    store["SiglaAcao"] = value;
                }
            }
        }

        public static bool AcaoPermitida
        {
            get
            {
                var store = AbaStore;
                if (store == null || !store.ContainsKey("AcaoPermitida"))
                    return false;

                return (bool)store["AcaoPermitida"];
            }
            set
            {
                var store = AbaStore;
                if (store != null)
                {
                    store["AcaoPermitida"] = value;
                }
            }
        }

        public static string UrlReturn
        {
            get
            {
                var store = AbaStore;
                if (store == null || !store.ContainsKey("UrlReturn"))
                    return null;

                return store["UrlReturn"] as string;
            }
            set
            {
                var store = AbaStore;
                if (store != null)
                {
                    store["UrlReturn"] = value;
                }
            }
        }

        public static void Limpar()
        {
            if (_Session == null || String.IsNullOrEmpty(_AbaId))
                return;

            // Removes only this tab's dictionary; other tabs in the same session keep their state.
            _Session.Remove(_AbaId);
        }
    }
}
