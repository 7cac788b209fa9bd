using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class CubeRefundReq : RequestBase
    {
        public bool IsMaster { get; set; }
        public long? MasterTransactionId { get; set; }
        public decimal MerchantId { get; set; }
        public decimal TransactionAmount { get; set; }
        public decimal? TransactionDeliveryAmount { get; set; }
        public long? TransactionId { get; set; }
        public decimal? TransactionLogisticFees { get; set; }
    }
}
