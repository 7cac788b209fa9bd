/*
 * Token check result: IsValid, which is false by default, plus a nullable expiry and a merchant
 * id.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class CheckTokenRes : PayLinkResponseBase
    {
        public bool IsValid { get; set; }
        public DateTime? TokenExpiryDate { get; set; }
        public string MerchantId { get; set; }
    }
}
