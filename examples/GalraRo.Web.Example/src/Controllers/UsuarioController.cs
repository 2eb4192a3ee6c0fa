using GalraRo.Web.Security;

namespace GalraRo.Web.Example.Controllers
{
    /// <summary>Web API behind GalraRo.Web's token filter: the token (query string or JSON body) is checked at ValidateTokenPath.</summary>
    [TokenAuthorize]
    public class UsuarioController : ApiControllerBase
    {
        public object Get()
        {
            return GetResult(() => new { UsuarioLogado.Login });
        }
    }
}
