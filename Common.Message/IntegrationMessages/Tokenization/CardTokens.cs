/*
 * One tokenized card as returned: the token with the card number, holder name, expiry, track 2
 * data, PIN block, chip data and CVV. CVV is typed object here, while CreatePaymentTokenReq uses a
 * string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Tokenization
{
    public class CardTokens
    {
        public string CardHolderName { get; set; }
        public string CardNumber { get; set; }
        public object CVV { get; set; }
        public string ExpDate { get; set; }
        public string ICCardSystemRelatedData { get; set; }
        public string PinBlock { get; set; }
        public string Token { get; set; }
        public string Track2Data { get; set; }
    }
}
