/*
 * Response message returning one TerminalMerchantBatch and a nullable BankId, so a missing bank
 * can be sent as null.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchMerchantBatchRes : TransformResponseBase
    {
        public long? BankId { get; set; }
        public TerminalMerchantBatch TerminalMerchantBatch { get; set; }
    }
}
