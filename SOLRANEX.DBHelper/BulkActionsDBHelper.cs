using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class BulkActionsDBHelper
    {
        /// <summary>
        /// The latest action of the id, status and uploaded file asked (each may be left out)
        /// </summary>
        public static BulkActions GetBulkActions(long? id, int? statusId, long? bulkTerminalMasterId)
        {
            return DataAccess.QueryFirst<BulkActions>("SELECT * FROM \"BulkActions\" WHERE (@id::bigint IS NULL OR \"Id\" = @id::bigint) " +
                "AND (@statusId::int IS NULL OR \"StatusId\" = @statusId::int) AND (@masterId::bigint IS NULL OR \"BulkTerminalMasterId\" = @masterId::bigint) " +
                "ORDER BY \"Id\" DESC LIMIT 1", new { id, statusId, masterId = bulkTerminalMasterId });
        }

        /// <summary>
        /// Adds the action, or updates it where it has an id
        /// </summary>
        public static void SaveBulkActions(BulkActions bulkActions)
        {
            bulkActions.Id = DataAccess.Save(bulkActions, "Id");
        }
    }
}
