/*
 * Looks up one communication message format row by its integer Id through DataAccess.QueryFirst.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class CommunicationMessageFormatDBHelper
    {
        public static CommunicationMessageFormat GetCommunicationMessageFormat(int id)
        {
            return DataAccess.QueryFirst<CommunicationMessageFormat>("SELECT * FROM \"CommunicationMessageFormat\" WHERE \"Id\" = @id", new { id });
        }
    }
}
