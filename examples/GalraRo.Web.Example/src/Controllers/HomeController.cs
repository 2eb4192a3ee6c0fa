using System;
using System.Web.Mvc;
using GalraRo.Core.Exceptions;

namespace GalraRo.Web.Example.Controllers
{
    /// <summary>MVC pages on GalraRo.Web's ControllerBase, behind the BrowserCheckFilter set in MvcApplication.</summary>
    public class HomeController : ControllerBase
    {
        public ActionResult Index()
        {
            return Content("GalraRo.Web example: /Home/Orcamento, /Home/Validar?quantidade=0, /Comum/BrowserNaoSuportado, /api/valores, /Home/Conta, /api/usuario?token=");
        }

        /// <summary>Behind GalraRo.Web's OAuth authorisation: signs in at the AuthorizationEndpoint and comes back with the user's data.</summary>
        [Authorize]
        public ActionResult Conta()
        {
            return Content("Conectado como " + UsuarioLogado.Login);
        }

        /// <summary>GalraRo.Web's JsonResult: indented, ISO dates.</summary>
        public ActionResult Orcamento()
        {
            return GetJsonResult(() => new { Numero = 1001, Cliente = "Cliente Exemplo", Data = new DateTime(2024, 5, 17), Total = 1234.56m });
        }

        /// <summary>A domain error comes back as JSON with Message and Type.</summary>
        public ActionResult Validar(int quantidade)
        {
            return ExecuteResult(() =>
            {
                if (quantidade <= 0)
                    throw new DomainLayerException("Informe uma quantidade maior que zero.");
            });
        }
    }

    public class ComumController : ControllerBase
    {
        public ActionResult BrowserNaoSuportado()
        {
            return Content($"Navegador nao suportado ({Request.Browser.Browser} {Request.Browser.MajorVersion}). Use: {ViewBag.BrowsersSuportados}");
        }
    }
}
