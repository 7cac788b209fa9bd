/*
 * Login result: a token with its expiry and a SecureHashKey, plus a merchant id, a merchant name
 * and a terminal id.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class AccountLoginRes : PayLinkResponseBase
    {
        public string Token { get; set; }
        public string SecureHashKey { get; set; }
        /// <summary>
        /// Nullable, so a response can carry no expiry at all.
        /// </summary>
        public DateTime? TokenExpiryDate { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string TerminalId { get; set; }
    }
}
