/*
 * Asks for a QR for a mobile number, with a decimal amount, an optional currency id and a merchant
 * reference.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class GenerateQRWhatsAppReq : PayLinkRequestBase
    {
        public decimal Amount { get; set; }
        /// <summary>
        /// Nullable; may be left unset.
        /// </summary>
        public int? CurrencyId { get; set; }
        public string MerchantReference { get; set; }
        public string MobileNumber { get; set; }
    }
}
