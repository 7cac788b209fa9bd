using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayTransferAfterDeliveryStatusDbHelper
    {
        /// <summary>
        /// Inserts the transfer after delivery, or updates it when it has an id; returns its id
        /// </summary>
        public static long SaveMomoPayTransfetAfterDeliveryStatus(MomoPayTransferAfterDeliveryStatus status)
        {
            return status.Id = DataAccess.Save(status, "Id");
        }

        /// <summary>
        /// The latest transfer after delivery of the transaction (none when no transaction is given)
        /// </summary>
        public static MomoPayTransferAfterDeliveryStatus GetByTxnId(long? transactionId)
        {
            return DataAccess.QueryFirst<MomoPayTransferAfterDeliveryStatus>("SELECT * FROM \"MomoPayTransferAfterDeliveryStatus\" WHERE \"TransactionId\" = @transactionId ORDER BY \"Id\" DESC LIMIT 1", new { transactionId });
        }

        /// <summary>
        /// The transfers after delivery still waiting (pending, not settled) to be sent to their merchants, held ones too, oldest first
        /// </summary>
        public static List<MomoPayTransferAfterDeliveryStatus> GetMomoPayTransferAfterDeliveryStatusInitialNonSettledRequests()
        {
            return DataAccess.Query<MomoPayTransferAfterDeliveryStatus>("SELECT * FROM \"MomoPayTransferAfterDeliveryStatus\" WHERE \"Status\" = @initial AND NOT \"IsSettled\" ORDER BY \"Id\"",
                new { initial = (int)MomoPayTransferAfterDeliveryStatusEum.Pending });
        }

        /// <summary>
        /// The merchant's transfers after delivery still waiting (pending, not settled) to be sent to it, held ones too, oldest first
        /// </summary>
        public static List<MomoPayTransferAfterDeliveryStatus> GetMerchantInitialNotSettleTransactions(long merchantRefId)
        {
            return DataAccess.Query<MomoPayTransferAfterDeliveryStatus>("SELECT * FROM \"MomoPayTransferAfterDeliveryStatus\" WHERE \"MerchantRefId\" = @merchantRefId AND \"Status\" = @initial AND NOT \"IsSettled\" ORDER BY \"Id\"",
                new { merchantRefId, initial = (int)MomoPayTransferAfterDeliveryStatusEum.Pending });
        }

        /// <summary>
        /// The merchant's transfers after delivery not settled yet, of the transaction and held by the request (MoMo Pay reference) when given, oldest first
        /// </summary>
        public static List<MomoPayTransferAfterDeliveryStatus> solranex_GetTransferRequests(long merchantRefId, long? transactionId, Guid? holdRequestRefId)
        {
            return DataAccess.Query<MomoPayTransferAfterDeliveryStatus>("SELECT * FROM \"MomoPayTransferAfterDeliveryStatus\" WHERE \"MerchantRefId\" = @merchantRefId AND NOT \"IsSettled\" " +
                "AND (@transactionId::bigint IS NULL OR \"TransactionId\" = @transactionId::bigint) AND (@holdRequestRefId::uuid IS NULL OR \"HoldRequestRefId\" = @holdRequestRefId::uuid) ORDER BY \"Id\"",
                new { merchantRefId, transactionId, holdRequestRefId });
        }
    }
}
