using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Common.Constants;
using Framework.Definitions.SMS;

namespace Framework.Core
{
    public static class SmsSecureHash
    {
        /// <summary>
        /// Produce and Return Hash For The Request.
        /// </summary>
        /// <param name="request">SMS Request.</param>
        /// <param name="vodafoneSecretKey">(Test - Production) Secret Key.</param>
        /// <returns>HMAC-SHA256 Hash String Converted To Upper Case.</returns>
        public static string GenerateHashString(VodafoneSmsReq request, string vodafoneSecretKey)
        {
            // The string to hash follows the order of these entries, for example "a=1&b=2" for two
            // pairs; the receiver must build the same sequence for the hashes to match.
            var composedString = ComposeData(new Dictionary<string, string>
            {
                { MwServerConstants.AccountId, request.AccountId },
                {MwServerConstants.Password,request.Password },
                {MwServerConstants.SenderName,request.SenderName },
                {MwServerConstants.ReceiverMSISDN,request.ReceiverMSISDN },
                {MwServerConstants.SMSText,request.SMSText }
            });

            return GenerateSecureHash(composedString, vodafoneSecretKey);
        }

        /// <summary>
        /// Take The Request With Secret Key To Produce Hash String.
        /// </summary>
        /// <param name="request">SMS Data After Adding To Get SecureHash Value.</param>
        /// <param name="secretKey">(Test - Production) Secret Key.</param>
        private static string GenerateSecureHash(string request, string secretKey)
        {
            HMACSHA256 _hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey));
            byte[] source = Encoding.UTF8.GetBytes(request);
            byte[] signature = _hmac.ComputeHash(source);
            // SHA-256 yields 32 bytes, giving 64 uppercase hex characters once the dashes are
            // removed.
            return BitConverter.ToString(signature).Replace("-", "").ToUpper();
        }

        /// <summary>
        /// Combine Request Params To Suit Request Format.
        /// </summary>
        /// <param name="requestParameters">List Of Params Name And Value Send In Request.</param>
        /// <returns>Composed String With Set Of Request Params Ready To Compose SecretHash Value.</returns>
        private static string ComposeData(Dictionary<string, string> requestParameters)
        {
            // With no parameters, the hash is computed over an empty string.
            if (requestParameters == null) return string.Empty;

            string composedString = String.Empty;
            requestParameters = requestParameters.ToDictionary(pair => pair.Key, pair => pair.Value);
            // build a string from the request parameters

            foreach (var pair in requestParameters)
            {
                // Null or whitespace-only values are left out entirely, key included, so an empty
                // field never appears in the signed string.
                if (pair.Value != null && !string.IsNullOrWhiteSpace(pair.Value))
                {
                    composedString += string.Format("{0}={1}&", pair.Key, pair.Value);
                }
            }

            // Removes the separator left after the last pair.
            return composedString.Trim('&');
        }
    }
}
