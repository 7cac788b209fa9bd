/*
 * Request that names a transaction, its merchant and the MomoPay commission amount, used to add an
 * auto settlement transaction.
 */
using Framework.Definitions;

namespace Common.Message.Framework.core
{
    public class AddAutoSettlementTransactionServiceReq : RequestBase
    {
        public int MerchantRefId { get; set; }
        public decimal MomoPayCommissionAmount { get; set; }
        public long TransactionId { get; set; }
    }
}
