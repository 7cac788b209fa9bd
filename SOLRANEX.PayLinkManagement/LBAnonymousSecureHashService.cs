using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.Security;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The pay-link page's (lightbox's) secure hash of a request that it makes for the merchant: the page signs this request
    /// with its channel (a ClientId and the channel's secret: public token only), and is answered the HMAC, keyed with the
    /// merchant's secret key, of the merchant, the terminal, the local time and the fields given, sorted by name as the
    /// merchant's own requests are signed
    /// </summary>
    public class LBAnonymousSecureHashService : PayLinkOperationBase<LBAnonymousSecureHashReq, LBAnonymousSecureHashRes>
    {
        public override bool OnlyFromClientId { get; set; } = true;

        protected override Dictionary<string, string> GetSecureHashData(LBAnonymousSecureHashReq requestParameter)
        {
            return Fields(requestParameter);
        }

        protected override void ExecuteInternal(LBAnonymousSecureHashReq requestParameter, LBAnonymousSecureHashRes responseParameter)
        {
            if (string.IsNullOrWhiteSpace(requestMerchant.MerchantSecureKey))
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
            }
            var fields = Fields(requestParameter);
            fields.Add(MwServerConstants.TerminalId, requestParameter.TerminalId);
            fields.Add(MwServerConstants.MerchantId, requestParameter.MerchantId);
            fields.Add(MwServerConstants.DateTimeLocalTrxn, requestParameter.DateTimeLocalTrxn);
            var data = string.Join("&", fields.OrderBy(f => f.Key).Select(f => f.Key + "=" + f.Value));
            responseParameter.SecureHash = SecureHash.GenerateSecureHash(data, RC4DataEncryption.DecryptData(requestMerchant.MerchantSecureKey));
            responseParameter.Success = true;
        }

        private static Dictionary<string, string> Fields(LBAnonymousSecureHashReq requestParameter)
        {
            var fields = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(requestParameter.AmountTrxn))
                fields.Add(MwServerConstants.AmountTrxn, requestParameter.AmountTrxn);
            if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference))
                fields.Add(nameof(requestParameter.MerchantReference), requestParameter.MerchantReference);
            if (!string.IsNullOrWhiteSpace(requestParameter.OrderId))
                fields.Add(MwServerConstants.OrderId, requestParameter.OrderId);
            return fields;
        }
    }
}
