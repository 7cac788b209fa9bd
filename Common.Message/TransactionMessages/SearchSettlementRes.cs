/*
 * Returns SearchSettlementResult rows in SettlementList and a TotalCount. The count is kept apart
 * from the list, so it need not equal its length.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchSettlementRes : TransformResponseBase
    {
        public List<SearchSettlementResult> SettlementList { get; set; }
        public int TotalCount { get; set; }
    }
}
