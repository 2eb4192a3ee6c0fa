/*
 * Carries a user credential object and a user name as settable properties.
 */
using GalraRo.Core.Security.Credentials;

namespace GalraRo.Core.Security
{
    public class AuthSessionBase
    {
        public UserCredential UserData { get; set; }
        public string UserName { get; set; }
    }
}
