/*
 * Returns WithdrawalHistoryDetails rows and a TotalCount. The count is a separate property, so it
 * need not match the list's length.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchWithdrawalHistoryDetailsRes : TransformResponseBase
    {
        public List<WithdrawalHistoryDetails> WithdrawalHistoryDetails { get; set; }
        public int TotalCount { get; set; }
    }
}
