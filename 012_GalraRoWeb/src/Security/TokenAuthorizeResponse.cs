/*
 * Carries a single Message text for a token authorization response.
 */
namespace GalraRo.Web.Security
{
    public class TokenAuthorizeResponse
    {
        public string Message { get; set; }
    }
}
