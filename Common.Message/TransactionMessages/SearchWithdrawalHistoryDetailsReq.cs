/*
 * Request naming one WithdrawalHistoryId. As a non-nullable long, it reads 0 if never set.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchWithdrawalHistoryDetailsReq : TransformRequestBase
    {
        public long WithdrawalHistoryId { get; set; }
    }
}
