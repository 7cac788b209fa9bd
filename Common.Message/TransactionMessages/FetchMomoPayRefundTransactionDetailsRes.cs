/*
 * Response with a list of MomoPayRefundTransactionDetailsViewModel rows and a TotalCount that is
 * set independently of the list.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchMomoPayRefundTransactionDetailsRes : TransformResponseBase
    {
        public List<MomoPayRefundTransactionDetailsViewModel> MomoPayRefundTxnDetails { get; set; }
        public int TotalCount { get; set; }
    }
}
