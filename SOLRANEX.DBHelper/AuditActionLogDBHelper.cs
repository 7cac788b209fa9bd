/*
 * Stores and reads the actions logged under an audit session. New actions are inserted and return
 * their new Id. The actions of one audit are listed in logged order. The search joins each action
 * to its audit row, which supplies the user name and IP address.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.AuditLogMessagess;

namespace SOLRANEX.DBHelper
{
    public static class AuditActionLogDBHelper
    {
        public static long SaveAuditActionLog(AuditactionLog auditAction)
        {
            // Always inserts a new row and returns the key that Insert gives back.
            return DataAccess.Insert(auditAction, "Id");
        }

        public static List<AuditactionLog> GetAuditActions(int auditId)
        {
            // Ordering by Id gives the actions in the order they were logged.
            return DataAccess.Query<AuditactionLog>("SELECT * FROM \"AuditactionLog\" WHERE \"AuditId\" = @auditId ORDER BY \"Id\"", new { auditId });
        }

        /// <summary>
        /// The actions users took, with who took them, newest first, each row carrying the count of all
        /// </summary>
        public static List<AuditDetailsLog> SearchAuditDetailsLog(SearchAuditDetailsLogReq request)
        {
            // The inner join drops any action that has no Audit row. The window count is taken
            // over every joined row, so each row carries the same total.
            return DataAccess.Query<AuditDetailsLog>(
                "SELECT l.\"Id\" AS \"AuditLogId\", l.\"ActionDate\", a.\"UserName\", a.\"IpAddress\" AS \"IPAddress\", l.\"OperationType\", l.\"ActionType\", " +
                "l.\"ActionValue\", l.\"Destination\" AS \"DestinationName\", l.\"OldDataUpdateSerialized\", count(*) OVER () AS \"TotalCount\" " +
                "FROM \"AuditactionLog\" l JOIN \"Audit\" a ON a.\"AuditId\" = l.\"AuditId\" ORDER BY l.\"Id\" DESC");
        }
    }
}
