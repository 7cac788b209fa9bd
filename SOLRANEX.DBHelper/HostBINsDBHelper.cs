/*
 * Keeps the card BINs linked to hosts: lists all or one host's, adds one and deletes one by id.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class HostBINsDBHelper
    {
        public static List<HostBINs> SelectAllHostBIN()
        {
            // No ORDER BY, so the rows come in whatever order the database returns.
            return DataAccess.Query<HostBINs>("SELECT * FROM \"HostBINs\"");
        }

        public static List<HostBINs> SelectHostBINListByHostRefId(int hostRefId)
        {
            return DataAccess.Query<HostBINs>("SELECT * FROM \"HostBINs\" WHERE \"HostRefID\" = @hostRefId ORDER BY \"BIN\"", new { hostRefId });
        }

        public static void SaveHostBINs(HostBINs hostBin)
        {
            // Always inserts, even when Id is set, and writes the database-given id back, narrowed
            // to int.
            hostBin.Id = (int)DataAccess.Insert(hostBin, "Id");
        }

        public static void DeleteHostBINById(int id)
        {
            DataAccess.Execute("DELETE FROM \"HostBINs\" WHERE \"Id\" = @id", new { id });
        }
    }
}
