/*
 * Registration status as an int code and its name, with the merchant's id and name.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class NewMerchantInquiryRes : PayLinkResponseBase
    {
        public int Status { get; set; }
        public string StatusName { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
    }
}
