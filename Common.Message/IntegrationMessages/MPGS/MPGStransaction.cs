/*
 * Declares the lower-case transaction type. C# names are case-sensitive, so it stays distinct from
 * Transaction.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class transaction
    {
        public string amount { get; set; }
        public string currency { get; set; }
        public string authorizationCode { get; set; }
        public string id { get; set; }
    }
}
