/*
 * Refund authorization request bundling the Merchant and Terminal records with a bank, a base
 * address, transaction and master ids, and the amount with optional delivery and logistic parts.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MoMoPayAuthorizeMerchantForRefundReq : RequestBase
    {
        public long BankId { get; set; }
        public string BaseURL { get; set; }
        public long? MasterTransactionId { get; set; }
        /// <summary>
        /// Merchant and Terminal are entity references and stay null until assigned.
        /// </summary>
        public Merchant Merchant { get; set; }
        public Terminal Terminal { get; set; }
        public long TransactionAmount { get; set; }
        public long? TransactionDeliveryAmount { get; set; }
        /// <summary>
        /// Non-nullable here, while CubeRequestBase-free siblings CubeRefundReq and
        /// MomoPayRefundTransferReq make the transaction id optional.
        /// </summary>
        public long TransactionId { get; set; }
        public long? TransactionLogisticFees { get; set; }
    }
}
