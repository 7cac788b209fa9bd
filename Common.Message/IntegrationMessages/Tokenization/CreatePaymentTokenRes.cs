/*
 * Extends ResponseBase with a single TokenPostFix string for the created token.
 */
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Tokenization
{
    public class CreatePaymentTokenRes : ResponseBase
    {
        public string TokenPostFix { get; set; }
    }
}
