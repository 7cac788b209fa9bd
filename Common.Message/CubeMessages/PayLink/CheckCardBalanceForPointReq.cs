/*
 * Pay-link request to check whether a card's points can pay an amount: the card number, holder
 * name and expiry, with the transaction and tip amounts as strings.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class CheckCardBalanceForPointReq : PayLinkRequestBase
    {
        public string AmountTrxn { get; set; }
        public string CardHolderName { get; set; }
        public string DateExpiration { get; set; }
        public string PAN { get; set; }
        public string TipAmount { get; set; }
    }
}
