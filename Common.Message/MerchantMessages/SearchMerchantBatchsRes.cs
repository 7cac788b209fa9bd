/*
 * Response holding the TerminalMerchantBatch records found by a batch search; the list stays null
 * until a handler assigns it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SearchMerchantBatchsRes : TransformResponseBase
    {
        public List<TerminalMerchantBatch> TerminalMerchantBatches { get; set; }
    }
}
