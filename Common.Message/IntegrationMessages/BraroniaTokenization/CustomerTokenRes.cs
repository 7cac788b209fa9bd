using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BraroniaTokenization
{
    /// <summary>
    /// The tokenization service's answer about a customer: its session and until when it holds, its cards, or the changed card
    /// </summary>
    public class CustomerTokenRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string SessionId { get; set; }
        public string ExpiryDate { get; set; }
        public List<CustomerCard> Cards { get; set; }
        public CustomerCard Card { get; set; }

        public class CustomerCard
        {
            public string Token { get; set; }
            public string MaskedCardNumber { get; set; }
            public string ExpDate { get; set; }
            public string CardHolderName { get; set; }
            public string CardAliasName { get; set; }
            public bool IsDefault { get; set; }
        }
    }
}
