using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TerminalMerchantBatchDBHelper
    {
        public static TerminalMerchantBatch GetTerminalMerchantBatch(long id)
        {
            return DataAccess.QueryFirst<TerminalMerchantBatch>("SELECT * FROM \"TerminalMerchantBatch\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The terminal's batch with the batch number
        /// </summary>
        public static TerminalMerchantBatch GetTerminalMerchantBatch(int merchantRefId, int nodeId, decimal batchId)
        {
            return DataAccess.QueryFirst<TerminalMerchantBatch>("SELECT * FROM \"TerminalMerchantBatch\" WHERE \"MerchantRefId\" = @merchantRefId AND \"NodeId\" = @nodeId AND \"BatchId\" = @batchId ORDER BY \"Id\" DESC LIMIT 1",
                new { merchantRefId, nodeId, batchId });
        }

        /// <summary>
        /// The terminal's latest batch
        /// </summary>
        public static TerminalMerchantBatch GetTerminalMerchantBatch(int merchantRefId, int nodeId)
        {
            return DataAccess.QueryFirst<TerminalMerchantBatch>("SELECT * FROM \"TerminalMerchantBatch\" WHERE \"MerchantRefId\" = @merchantRefId AND \"NodeId\" = @nodeId ORDER BY \"Id\" DESC LIMIT 1",
                new { merchantRefId, nodeId });
        }

        /// <summary>
        /// Adds the batch, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveTerminalMerchantBatch(TerminalMerchantBatch terminalMerchantBatch)
        {
            return terminalMerchantBatch.Id = DataAccess.Save(terminalMerchantBatch, "Id");
        }

        /// <summary>
        /// The batches, of the merchant when one is asked
        /// </summary>
        public static List<TerminalMerchantBatch> SearchTerminalMerchantBatch(long? merchantRefId)
        {
            return DataAccess.Query<TerminalMerchantBatch>("SELECT * FROM \"TerminalMerchantBatch\" WHERE @merchantRefId::bigint IS NULL OR \"MerchantRefId\" = @merchantRefId::bigint ORDER BY \"Id\"", new { merchantRefId });
        }
    }
}
