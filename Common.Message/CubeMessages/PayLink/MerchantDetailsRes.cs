using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// What a payer is shown of the merchant: its names, logo and the ways it is paid
    /// </summary>
    public class MerchantDetailsRes : PayLinkResponseBase
    {
        public string MerchantName { get; set; }
        public string MerchantNameAr { get; set; }
        public byte[] Logo { get; set; }
        public long? CategoryCodeId { get; set; }
        public bool IsCard { get; set; }
        public bool IsDigitalQR { get; set; }
        public bool IsMoMoPay { get; set; }
        public bool IsInvoiceCloud { get; set; }
    }
}
