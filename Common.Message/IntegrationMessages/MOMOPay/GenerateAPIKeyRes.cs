/*
 * Holds the key from a key-generation call as one APIKey string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class GenerateAPIKeyRes
    {
        public string APIKey { get; set; }
    }
}
