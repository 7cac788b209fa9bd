using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BraroniaTokenization
{
    /// <summary>
    /// Asks the tokenization service about a customer (its session, its cards), or changes one of its cards (Token): its name,
    /// expiry (yyMM), whether it is the default, or deletes it
    /// </summary>
    public class CustomerTokenReq
    {
        public string CustomerId { get; set; }
        public string Token { get; set; }
        public string CardAliasName { get; set; }
        public string ExpDate { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDeleted { get; set; }
    }
}
