/*
 * Merchant info reply: whether the number is authorized, false by default, plus a mobile number, a
 * merchant id and a merchant name.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MoMoPayGetMerchantInfoRes : PayLinkResponseBase
    {
        public bool IsAuthorized { get; set; }
        public string MobileNumber { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
    }
}
