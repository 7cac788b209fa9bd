using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class PointDetailDBHelper
    {
        /// <summary>
        /// The points detail of a payment split between card and points, found by its card transaction, its points
        /// transaction, or both
        /// </summary>
        public static PointDetail GetPointDetail(long? cardTransactionId, long? pointTransactionId)
        {
            return DataAccess.QueryFirst<PointDetail>("SELECT * FROM \"PointDetail\" WHERE (@cardTransactionId::bigint IS NULL OR \"CardTransactionId\" = @cardTransactionId::bigint) " +
                "AND (@pointTransactionId::bigint IS NULL OR \"PointTransactionId\" = @pointTransactionId::bigint) ORDER BY \"Id\" DESC LIMIT 1", new { cardTransactionId, pointTransactionId });
        }

        /// <summary>
        /// Inserts the points detail, or updates the one with the given id
        /// </summary>
        public static void SavePointDetail(PointDetail pointDetail)
        {
            pointDetail.Id = DataAccess.Save(pointDetail, "Id");
        }
    }
}
