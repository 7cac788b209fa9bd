using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A card payment to authenticate with 3-D Secure first: its amount in the currency's smallest unit, the card (expiry yyMM),
    /// the payer, and where the payer returns to
    /// </summary>
    public class Compose3DSTransactionReq : PayLinkRequestBase
    {
        public string AmountTrxn { get; set; }
        public string CurrencyCodeTrxn { get; set; }
        public string PAN { get; set; }
        public string DateExpiration { get; set; }
        public string CVV2 { get; set; }
        public string CardHolderName { get; set; }
        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string MerchantReference { get; set; }
        public string OrderId { get; set; }
        public string ReturnURL { get; set; }
        public bool IsSaveCard { get; set; }
        public string TokenCustomerId { get; set; }
    }
}
