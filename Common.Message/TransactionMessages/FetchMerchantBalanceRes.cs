/*
 * Response returning MerchantBalance as a long rather than a decimal, alongside a DecimalFraction
 * int.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchMerchantBalanceRes : TransformResponseBase
    {
        public int DecimalFraction { get; set; }
        public long MerchantBalance { get; set; }
    }
}
