using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A card payment of the pay-link page or an integrator (PayByCard, Authorize): its amount in the currency's smallest unit,
    /// the card (expiry yyMM) and the payer; a card to keep at the tokenization service with IsSaveCard (under TokenCustomerId where the
    /// customer has one)
    /// </summary>
    public class PayByCardReq : PayLinkRequestBase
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
        public bool IsSaveCard { get; set; }
        public string TokenCustomerId { get; set; }
        public string TokenCardAliasName { get; set; }
    }
}
