using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayRefundTxnDetailsDbHelper
    {
        public static List<MomoPayRefundTxnDetails> GetAllMomoPayRefundTxnsDetails(GetAllMomoPayRefundTxnsDetailsModel model)
        {
            return DataAccess.Query<MomoPayRefundTxnDetails>("SELECT * FROM \"MomoPayRefundTxnDetails\" WHERE (@MasterTransactionId IS NULL OR \"MasterTransactionId\" = @MasterTransactionId) " +
                "AND (@TransactionId IS NULL OR \"TransactionId\" = @TransactionId) ORDER BY \"Id\" DESC OFFSET @DisplayStart LIMIT CASE WHEN @DisplayLength > 0 THEN @DisplayLength END", model);
        }

    }
}
