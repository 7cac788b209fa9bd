using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;

namespace SOLRANEX.DBHelper
{
    public static class MomoPaySettelmentAfterDeliveryDbHelper
    {
        public static long SaveMomoPaySettelmentAfterDelivery(MomoPaySettelmentAfterDelivery settelment)
        {
            return settelment.Id = DataAccess.Save(settelment, "Id");
        }

        /// <summary>
        /// The transfers after delivery of the merchant (or all), of a master transaction if one is asked, newest first
        /// </summary>
        public static List<MomoPaySettelmentAfterDelivery> SearchMomoPaySettelmentAfterDelivery(SearchTransferAfterDeliveryTransactionReq request)
        {
            return DataAccess.Query<MomoPaySettelmentAfterDelivery>("SELECT * FROM \"MomoPaySettelmentAfterDelivery\" WHERE (@MerchantRefId::int IS NULL OR \"MerchantRefId\" = @MerchantRefId::int) " +
                "AND (@MasterTransactionId::bigint IS NULL OR \"MasterTransactionId\" = @MasterTransactionId::bigint) ORDER BY \"Id\" DESC", new { request.MerchantRefId, request.MasterTransactionId });
        }

        /// <summary>
        /// The transfer after delivery that paid the transaction (not a refund of it)
        /// </summary>
        public static MomoPaySettelmentAfterDelivery GetByTxnIdAndMerchantRefId(long transactionId)
        {
            return DataAccess.QueryFirst<MomoPaySettelmentAfterDelivery>("SELECT * FROM \"MomoPaySettelmentAfterDelivery\" WHERE \"TransactionId\" = @transactionId AND NOT \"IsRefund\" ORDER BY \"Id\" DESC LIMIT 1", new { transactionId });
        }

        /// <summary>
        /// The transfer after delivery that paid the transaction (not a refund of it), of the merchant when one is given
        /// </summary>
        public static MomoPaySettelmentAfterDelivery GetByTxnIdAndMerchantRefId(long transactionId, long? merchantRefId)
        {
            return DataAccess.QueryFirst<MomoPaySettelmentAfterDelivery>("SELECT * FROM \"MomoPaySettelmentAfterDelivery\" WHERE \"TransactionId\" = @transactionId AND NOT \"IsRefund\" " +
                "AND (@merchantRefId::bigint IS NULL OR \"MerchantRefId\" = @merchantRefId::bigint) ORDER BY \"Id\" DESC LIMIT 1", new { transactionId, merchantRefId });
        }

        /// <summary>
        /// The transfer after delivery of the id
        /// </summary>
        public static MomoPaySettelmentAfterDelivery GetById(long id)
        {
            return DataAccess.QueryFirst<MomoPaySettelmentAfterDelivery>("SELECT * FROM \"MomoPaySettelmentAfterDelivery\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The sub-merchant's transfer after delivery (not a refund) whose delivery, commission or logistic fees part is the given one; none when none is given
        /// </summary>
        public static MomoPaySettelmentAfterDelivery GetSubMerchantDataByDeliveryOriginalId(long? deliveryOriginalId = null, long? commissionOriginalId = null, long? logisticFeesOriginalId = null)
        {
            if (deliveryOriginalId == null && commissionOriginalId == null && logisticFeesOriginalId == null)
                return null;
            return DataAccess.QueryFirst<MomoPaySettelmentAfterDelivery>("SELECT * FROM \"MomoPaySettelmentAfterDelivery\" WHERE NOT \"IsRefund\" " +
                "AND (@deliveryOriginalId::bigint IS NULL OR \"DeliveryOriginalId\" = @deliveryOriginalId::bigint) " +
                "AND (@commissionOriginalId::bigint IS NULL OR \"CommissionOriginalId\" = @commissionOriginalId::bigint) " +
                "AND (@logisticFeesOriginalId::bigint IS NULL OR \"LogisticFeesOriginalId\" = @logisticFeesOriginalId::bigint) ORDER BY \"Id\" LIMIT 1",
                new { deliveryOriginalId, commissionOriginalId, logisticFeesOriginalId });
        }

        /// <summary>
        /// The sub-merchants' transfers and refunds of a master transaction
        /// </summary>
        public static List<MomoPaySettelmentAfterDelivery> GetAllMasterTransactionSubMerchantsData(long masterTransactionId)
        {
            return DataAccess.Query<MomoPaySettelmentAfterDelivery>("SELECT * FROM \"MomoPaySettelmentAfterDelivery\" WHERE \"MasterTransactionId\" = @masterTransactionId ORDER BY \"Id\"", new { masterTransactionId });
        }
    }
}
