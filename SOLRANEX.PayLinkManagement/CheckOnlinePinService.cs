/*
 * Tells whether a card number begins with a BIN of the host whose HostID is
 * NPSConstants.NPSHostId. Logging is overridden to show only the PAN's first six characters, and
 * required fields reject PANs shorter than six.
 */
using System.Linq;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Whether a card is paid with its PIN online: a card of the domestic (Meeza) host, the NPS host, whose BINs (HostBINs) begin its number
    /// </summary>
    public class CheckOnlinePinService : PayLinkOperationBase<CheckOnlinePinReq, CheckOnlinePinRes>
    {
        protected override string GetRequestForLog(CheckOnlinePinReq requestParameter)
        {
            var pan = requestParameter.PAN;
            // A 16-digit PAN is logged as its first 6 digits; a PAN of 6 or fewer characters, or a
            // null one, is logged unchanged.
            requestParameter.PAN = pan != null && pan.Length > 6 ? pan.Substring(0, 6) : pan;
            var log = base.GetRequestForLog(requestParameter);
            // The full PAN is put back after logging because the same request object is used later
            // for the BIN match.
            requestParameter.PAN = pan;
            return log;
        }

        protected override void CheckRequiredFields(CheckOnlinePinReq requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.PAN) || requestParameter.PAN.Length < 6)
                errors.Add(MwServerConstants.PAN);
        }

        protected override void ExecuteInternal(CheckOnlinePinReq requestParameter, CheckOnlinePinRes responseParameter)
        {
            var domestic = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(h => h.HostID == NPSConstants.NPSHostId);
            // Without that host the answer is false. Otherwise any BIN whose text starts the PAN
            // is a match; BIN 123456 matches a PAN starting 123456.
            responseParameter.IsOnlinePin = domestic != null
                && HostBINsDBHelper.SelectHostBINListByHostRefId(domestic.HostRefId).Any(b => requestParameter.PAN.StartsWith(b.BIN.ToString()));
            responseParameter.Success = true;
        }
    }
}
