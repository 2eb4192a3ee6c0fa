/*
 * Turns an object into a URL-safe string token and back, using GalraRo.Core's byte-array
 * conversions and HttpServerUtility's URL token encoding.
 */
using System.Web;
using GalraRo.Core;

namespace GalraRo.Web {
    public static class TokenHelper {
        public static string CreateToken(object data) {
            byte[] versionByteArray = data.ToByteArray();
            string token = HttpServerUtility.UrlTokenEncode(versionByteArray);
            return token;
        }
        public static T DecodeToken<T>(string token) {
            try {
                byte[] decodedByteArray = HttpServerUtility.UrlTokenDecode(token);
                return decodedByteArray.FromByteArrayToObject<T>();
            }
            catch {
                // Any failure, whether a malformed token or bytes that can't become T, returns
                // default(T), which is null for reference types. A caller therefore can't tell a
                // bad token from one that holds a default value.
                return default(T);
            }
        }
    }
}
