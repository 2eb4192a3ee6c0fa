using DotNetOpenAuth.OAuth2;
using GalraRo.Core.Security;

namespace GalraRo.Web.Security
{
    /// <summary>
    /// The web session's sign-in: the user's credentials and the OAuth tokens they came with.
    /// </summary>
    public class AuthSession : AuthSessionBase
    {
        public IAuthorizationState AuthorizationState { get; set; }
    }
}
