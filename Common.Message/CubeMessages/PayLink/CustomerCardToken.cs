using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A card that the tokenization service keeps: its token, masked number, expiry (yyMM), holder, name and whether it is the default
    /// </summary>
    public class CustomerCardToken
    {
        public string Token { get; set; }
        public string MaskedCardNumber { get; set; }
        public string ExpDate { get; set; }
        public string CardHolderName { get; set; }
        public string CardAliasName { get; set; }
        public bool IsDefault { get; set; }
    }
}
