using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Common.Constants;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.CyberSource;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// The CyberSource REST API at the host's address (https where its SSL is on): each request is POSTed as JSON to the
    /// path of the operation its configurations name, signed with the merchant's key (HTTP Signature, HmacSHA256 of
    /// host, date, request target, digest and merchant id). The answer's body is the response's Response; where none
    /// comes, Response is empty and ExecuteTransaction looks the payment up or reverses it
    /// </summary>
    public class CyberSourceCommunicator : HostsCommunicatorWithVariables
    {
        /// <summary>
        /// The API path of the operation; a follow-up's path names the payment (TranactionNo)
        /// </summary>
        public static string PathOf(CybersourceConfigurations configurations)
        {
            switch (configurations.TxnTypeId)
            {
                case CyberSourceConstants.TrasnactionType.ExecuteDecisionManager:
                    return "/risk/v1/decisions";
                case CyberSourceConstants.TrasnactionType.TransactionSearch:
                    return "/tss/v2/searches";
                case CyberSourceConstants.TrasnactionType.TimeOutReversal:
                    return "/pts/v2/reversals";
                case CyberSourceConstants.TrasnactionType.TimeOutVoid:
                    return "/pts/v2/voids";
                case CyberSourceConstants.TrasnactionType.Reversal:
                case CyberSourceConstants.TrasnactionType.AuthReversal:
                case CyberSourceConstants.TrasnactionType.StandAloneAuthReversall:
                    // These three types share one path under the original payment, TranactionNo. A
                    // null one leaves an empty path segment.
                    return "/pts/v2/payments/" + configurations.TranactionNo + "/reversals";
                case CyberSourceConstants.TrasnactionType.VoidTransaction:
                    return "/pts/v2/payments/" + configurations.TranactionNo + "/voids";
                case CyberSourceConstants.TrasnactionType.Sale: // FillCyberSourceTxnId's refund of a purchase
                case CyberSourceConstants.TrasnactionType.Refund:
                    return "/pts/v2/payments/" + configurations.TranactionNo + "/refunds";
                case CyberSourceConstants.TrasnactionType.PreAuthCompletion:
                    return "/pts/v2/payments/" + configurations.TranactionNo + "/captures";
                // Every type not listed above, including any new one, posts a new payment.
                default: // Auth, StandAloneAuth
                    return "/pts/v2/payments";
            }
        }

        public override ExternalResponseBase SendMessage(ExternalRequestBase Message, AdditionalConfigurations additionalConfigurations)
        {
            // The casts sit outside the try, so a wrong argument type throws InvalidCastException
            // to the caller.
            var configurations = (CybersourceConfigurations)additionalConfigurations;
            var request = (CyberSourceReq)Message;
            // Made before the try so the client references come back even when the call fails.
            var answer = new CyberSourceRes
            {
                ClientReferenceCode = request.clientReferenceInformation?.code,
                ClientReferenceTransactionId = request.clientReferenceInformation?.transactionId
            };
            var path = PathOf(configurations);
            var host = ServerIP + ":" + ServerPort;
            var body = request.ToString();
            try
            {
                // ReadTimeout is in milliseconds and bounds the whole call. Zero or less means
                // 30000, i.e. 30 seconds.
                using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(ReadTimeout > 0 ? ReadTimeout : 30000) })
                using (var http = new HttpRequestMessage(HttpMethod.Post, string.Format("{0}://{1}{2}", IsSSLEnabled ? "https" : "http", host, path)))
                {
                    // RFC 1123 text in UTC. This one string goes both into the Date header and
                    // into the signed text.
                    var date = DateTime.UtcNow.ToString("r");
                    string digest, signature;
                    using (var sha = SHA256.Create())
                    {
                        // Hashes the exact UTF-8 bytes sent as content, so body must not change
                        // after this.
                        digest = "SHA-256=" + Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(body)));
                    }
                    // the Host header as it is sent: without the port where it is the scheme's default
                    var signed = string.Format("host: {0}\ndate: {1}\n(request-target): post {2}\ndigest: {3}\nv-c-merchant-id: {4}", http.RequestUri.Authority, date, path, digest, configurations.CyberMerchantId);
                    // The secret key is stored as base64. Anything else throws FormatException,
                    // which is logged below.
                    using (var hmac = new HMACSHA256(Convert.FromBase64String(configurations.CyberSourceSecretKey)))
                    {
                        signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed)));
                    }
                    // Added without validation so the header text sent is exactly the text that
                    // was signed.
                    http.Headers.TryAddWithoutValidation("v-c-merchant-id", configurations.CyberMerchantId);
                    http.Headers.TryAddWithoutValidation("Date", date);
                    http.Headers.TryAddWithoutValidation("Digest", digest);
                    http.Headers.TryAddWithoutValidation("Signature", string.Format("keyid=\"{0}\", algorithm=\"HmacSHA256\", headers=\"host date (request-target) digest v-c-merchant-id\", signature=\"{1}\"",
                        configurations.CyberSourceKeyId, signature));
                    http.Content = new StringContent(body, Encoding.UTF8, "application/json");
                    answer.Response = client.SendAsync(http).Result.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed. The answer is returned with Response unset.
                LogException(ex);
            }
            return answer;
        }
    }
}
