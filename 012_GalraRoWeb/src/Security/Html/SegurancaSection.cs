/*
 * Wraps a block of view markup in a span that is shown only when the user may perform one of the
 * given actions. For a denied user, the constructor also redirects the view writer and the page's
 * output stack to a throwaway buffer, so markup written inside the using block never reaches the
 * response. Dispose undoes that swap in reverse order and closes the span.
 */
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Mvc;

namespace GalraRo.Web.Security.Html
{
    public class SegurancaSection : IDisposable
    {
        private readonly bool _usuarioPermitido;
        private TextWriter _writerOriginal;
        private WebViewPage _pagina;

        public SegurancaSection(HtmlHelper helper, string[] acoesPermitidas)
        {
            _helper = helper;
            _usuarioPermitido = _helper.UsuarioPermitidoAcao(acoesPermitidas);

            var cssStyle = _usuarioPermitido ? "display: block;" : "display: none;";
            _helper.ViewContext.Writer.Write($"<span style=\"{cssStyle}\">");

            if (!_usuarioPermitido)
            {
                var descarte = new StringWriter();
                _writerOriginal = _helper.ViewContext.Writer;
                _helper.ViewContext.Writer = descarte;
                _pagina = _helper.ViewDataContainer as WebViewPage;
                _pagina?.OutputStack.Push(descarte);
            }
        }

        protected HtmlHelper _helper;

        public void Dispose()
        {
            // Only a denied section swapped the writer, so only that case has anything to restore.
            if (_writerOriginal != null)
            {
                _pagina?.OutputStack.Pop();
                _helper.ViewContext.Writer = _writerOriginal;
                _writerOriginal = null;
            }
            _helper.ViewContext.Writer.Write("</span>");
        }
    }
}
