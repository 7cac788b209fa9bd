/*
 * Request that carries a merchant, its terminal and the channel for which their activity is
 * checked; the result comes back in CheckActivityMerchantAndTerminalRes.IsValid.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class CheckActivityMerchantAndTerminalReq : RequestBase
    {
        public TransactionChannel CheckForChannel { get; set; }
        public Merchant CurrentMerchant { get; set; }
        public Terminal CurrentTerminal { get; set; }
    }
}
