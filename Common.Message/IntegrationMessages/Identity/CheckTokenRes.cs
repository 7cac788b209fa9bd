/*
 * Token check answer: IsValid and Success as separate flags, plus the merchant and terminal ids as
 * strings.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Identity
{
    public class CheckTokenRes
    {
        public bool IsValid { get; set; }
        public string MerchantId { get; set; }
        public bool Success { get; set; }
        public string TerminalId { get; set; }
    }
}
