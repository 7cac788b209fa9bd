/*
 * Checks a request's hash by rebuilding the signed string from its parameters and hashing it with
 * the secret key through SecureHash.
 */
using SOLRANEX.Security;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.Utilities
{
    public static class SecureHashGenerator
    {
        public static bool ValidateRequestSecureHash(Dictionary<string, string> data, string secretKey, string requestHash)
        {
            string secureHash = SecureHash.GenerateSecureHash(ComposeData(data), secretKey);
            if (requestHash != secureHash) return false;
            return true;
        }
        public static string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null) return string.Empty;
            var sortedPayFortData = string.Empty;
            // Keys are sorted so the same parameters always build the same string. For example,
            // {b=2, a=1} becomes "a=1&b=2" once the trailing "&" is trimmed.
            requestParameters = requestParameters.OrderBy(pair => pair.Key)
                .ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (var pair in requestParameters)
            {
                sortedPayFortData += string.Format("{0}={1}&", pair.Key, pair.Value);
            }
            return sortedPayFortData.Trim(new char[] { '&' });
        }
    }
}
