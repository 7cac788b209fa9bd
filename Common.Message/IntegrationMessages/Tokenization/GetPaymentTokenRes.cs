/*
 * Extends ResponseBase with PaymentTokenList, a list of CardTokens entries.
 */
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Tokenization
{
    public class GetPaymentTokenRes : ResponseBase
    {
        public List<CardTokens> PaymentTokenList { get; set; }
    }
}
