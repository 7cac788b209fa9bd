/*
 * Response whose IsValid reports whether the merchant and terminal passed the activity check.
 */
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class CheckActivityMerchantAndTerminalRes : ResponseBase
    {
        public bool IsValid { get; set; }
    }
}
