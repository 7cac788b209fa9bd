using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The Samsung Pay transaction (id, its page) and the key that the Samsung Pay sheet encrypts the card with
    /// </summary>
    public class InitiateSamsungPayRes : PayLinkResponseBase
    {
        public string TransactionId { get; set; }
        public string Href { get; set; }
        public string KeyId { get; set; }
        public string Mod { get; set; }
        public string Exp { get; set; }
    }
}
