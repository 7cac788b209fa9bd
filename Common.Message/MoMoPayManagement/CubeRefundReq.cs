/*
 * Refund request keyed by a decimal MerchantId, with an IsMaster flag next to nullable transaction
 * and master ids and optional delivery and logistic amounts.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class CubeRefundReq : RequestBase
    {
        public bool IsMaster { get; set; }
        public long? MasterTransactionId { get; set; }
        public decimal MerchantId { get; set; }
        /// <summary>
        /// This is the only non-nullable amount here, so it reads zero when unset.
        /// </summary>
        public long TransactionAmount { get; set; }
        public long? TransactionDeliveryAmount { get; set; }
        public long? TransactionId { get; set; }
        public long? TransactionLogisticFees { get; set; }
    }
}
