/*
 * Asks for the card data behind a list of tokens, with a message type, the local time and a hash.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Tokenization
{
    public class GetPaymentTokenReq
    {
        public string DateTimeLocalTrxn { get; set; }
        public string MessageTypeID { get; set; }
        public string SecureHash { get; set; }
        public List<string> Tokens { get; set; }
    }
}
