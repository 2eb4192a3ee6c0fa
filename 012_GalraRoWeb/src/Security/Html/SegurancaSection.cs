using System;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Mvc;

namespace GalraRo.Web.Security.Html
{
    public class SegurancaSection : IDisposable
    {
        private readonly bool _usuarioPermitido;

        public SegurancaSection(HtmlHelper helper, string[] acoesPermitidas)
        {
            _helper = helper;
            _usuarioPermitido = _helper.UsuarioPermitidoAcao(acoesPermitidas);

            var cssStyle = _usuarioPermitido ? "display: block;" : "display: none;";
            _helper.ViewContext.Writer.Write($"<span style=\"{cssStyle}\">");
        }

        protected HtmlHelper _helper;

        public void Dispose()
        {
            _helper.ViewContext.Writer.Write("</span>");
        }
    }
}
