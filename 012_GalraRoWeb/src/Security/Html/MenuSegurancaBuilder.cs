/*
 * Builds a permission-filtered navigation menu inside a using block. The constructor writes the
 * opening div at once, and groups and items are only collected while the block runs. Dispose then
 * renders every group and closes the div, so anything added after Dispose never appears. Each
 * group and item keeps a link back to its parent and to the builder's HtmlHelper, which lets
 * fluent chains such as AdicionarItem(...).AdicionarGrupo(...) keep adding to the same menu.
 * Visibility is decided at render time through the HtmlHelpers permission checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace GalraRo.Web.Security.Html
{
    public class MenuSegurancaBuilder : IDisposable
    {
        public MenuSegurancaBuilder(HtmlHelper helper)
        {
            Helper = helper;
            Helper.ViewContext.Writer.Write("<div class=\"menu-links\">");
        }

        /// <summary>
        /// Null until the first group is added; Render treats null and empty the same way.
        /// </summary>
        public List<GrupoMenuSeguranca> Grupos { get; set; }

        public HtmlHelper Helper { get; set; }

        /// <summary>
        /// Groups are rendered before the closing tag, so their markup lands inside the menu-links
        /// div.
        /// </summary>
        public void Dispose()
        {
            Render();
            Helper.ViewContext.Writer.Write("</div>");
        }

        public GrupoMenuSeguranca AdicionarGrupo(string nome)
        {
            if (Grupos == null)
                Grupos = new List<GrupoMenuSeguranca>();

            var novoGrupo = new GrupoMenuSeguranca(this, nome);
            Grupos.Add(novoGrupo);

            return novoGrupo;
        }

        private void Render()
        {
            if (Grupos == null || !Grupos.Any())
                return;

            foreach (var grupo in Grupos)
            {
                grupo.Render();
            }
        }
    }

    /// <summary>
    /// A named group, rendered as a dl with its name as the dt heading.
    /// </summary>
    public class GrupoMenuSeguranca
    {
        public GrupoMenuSeguranca(MenuSegurancaBuilder menuSegurancaBuilder, string nome)
        {
            MenuSegurancaBuilder = menuSegurancaBuilder;
            Nome = nome;
        }

        public HtmlHelper Helper { get { return MenuSegurancaBuilder.Helper; } }

        public List<ItemMenuSeguranca> Itens { get; set; }

        public MenuSegurancaBuilder MenuSegurancaBuilder { get; set; }

        public string Nome { get; set; }

        /// <summary>
        /// Starts a new sibling group on the same builder, appended after every group added so far.
        /// </summary>
        public GrupoMenuSeguranca AdicionarGrupo(string nome)
        {
            return MenuSegurancaBuilder.AdicionarGrupo(nome);
        }

        public ItemMenuSeguranca AdicionarItem(string nome, string actionName, string controllerName)
        {
            // Passes null for both the functionality code and the action codes, so the item is
            // always permitted.
            return AdicionarItem(nome, actionName, controllerName, null, null);
        }

        public ItemMenuSeguranca AdicionarItem(string nome, string actionName, string controllerName, string siglaFuncionalidade, params string[] acoes)
        {
            if (Itens == null)
                Itens = new List<ItemMenuSeguranca>();

            var novoItem = new ItemMenuSeguranca(this, nome, actionName, controllerName);
            novoItem.SiglaFuncionalidade = siglaFuncionalidade;
            novoItem.Acoes = acoes;
            Itens.Add(novoItem);

            return novoItem;
        }

        public void Render()
        {
            // A group whose items are all denied writes nothing, not even its heading. Permitido
            // is evaluated again when each item renders, so the session checks may run twice for
            // an item.
            if (Itens == null || !Itens.Any(i => i.Permitido))
                return;

            Helper.ViewContext.Writer.Write("<dl>");
            Helper.ViewContext.Writer.Write($"<dt>{Nome}</dt>");

            if (Itens != null && Itens.Any())
            {
                foreach (ItemMenuSeguranca item in Itens)
                {
                    item.Render();
                }
            }

            Helper.ViewContext.Writer.Write("</dl>");
        }
    }

    public class ItemMenuSeguranca
    {
        public ItemMenuSeguranca(GrupoMenuSeguranca grupo, string nome, string actionName, string controllerName)
        {
            Grupo = grupo;
            Nome = nome;
            ActionName = actionName;
            ControllerName = controllerName;
        }

        public IList<string> Acoes { get; set; }

        public string ActionName { get; set; }

        public string ControllerName { get; set; }

        public GrupoMenuSeguranca Grupo { get; set; }

        public HtmlHelper Helper { get { return Grupo.MenuSegurancaBuilder.Helper; } }

        public string Nome { get; set; }

        /// <summary>
        /// Without a functionality code, the item is public. Without action codes, any allowed
        /// permission for the functionality is enough. Otherwise the functionality must grant one
        /// of the listed codes. Each read queries the session anew.
        /// </summary>
        public bool Permitido
        {
            get
            {
                if (string.IsNullOrEmpty(SiglaFuncionalidade))
                    return true;

                if (Acoes == null || !Acoes.Any())
                    return HtmlHelpers.UsuarioPermitidoFuncionalidade(Helper, SiglaFuncionalidade);

                return HtmlHelpers.UsuarioPermitidoFuncionalidadeAcao(Helper, SiglaFuncionalidade, Acoes.ToArray());
            }
        }

        public string SiglaFuncionalidade { get; set; }

        public GrupoMenuSeguranca AdicionarGrupo(string nome)
        {
            return Grupo.MenuSegurancaBuilder.AdicionarGrupo(nome);
        }

        /// <summary>
        /// Adds a sibling item to the same group.
        /// </summary>
        public ItemMenuSeguranca AdicionarItem(string nome, string actionName, string controllerName, string siglaFuncionalidade, params string[] acoes)
        {
            return Grupo.AdicionarItem(nome, actionName, controllerName, siglaFuncionalidade, acoes);
        }

        public void Render()
        {
            if (!Permitido)
                return;

            Helper.ViewContext.Writer.Write("<dd>");
            // ActionLink encodes the display name and builds the URL from the action and
            // controller names through routing.
            Helper.ViewContext.Writer.Write(Helper.ActionLink(Nome, ActionName, ControllerName));
            Helper.ViewContext.Writer.Write("</dd>");
        }
    }
}
