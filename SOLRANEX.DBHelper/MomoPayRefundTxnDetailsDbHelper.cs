using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayRefundTxnDetailsDbHelper
    {
        public static List<MomoPayRefundTxnDetails> GetAllMomoPayRefundTxnsDetails(GetAllMomoPayRefundTxnsDetailsModel model)
        {
            return DataAccess.Query<MomoPayRefundTxnDetails>("SELECT *, count(*) OVER ()::int AS \"TotalCount\" FROM \"MomoPayRefundTxnDetails\" WHERE (@MasterTransactionId::bigint IS NULL OR \"MasterTransactionId\" = @MasterTransactionId::bigint) " +
                "AND (@TransactionId::bigint IS NULL OR \"TransactionId\" = @TransactionId::bigint) ORDER BY \"Id\" DESC OFFSET @DisplayStart LIMIT CASE WHEN @DisplayLength > 0 THEN @DisplayLength END", model);
        }

        public static long SaveMomoPayRefundTxnDetails(MomoPayRefundTxnDetails details)
        {
            return details.Id = DataAccess.Save(details, "Id");
        }
    }
}
