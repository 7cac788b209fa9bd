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
    }
}
