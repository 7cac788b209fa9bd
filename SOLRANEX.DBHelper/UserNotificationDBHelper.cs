using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class UserNotificationDBHelper
    {
        /// <summary>
        /// The notification of the id, or the one of the PWMS transaction
        /// </summary>
        public static UserNotification GetUserNotification(long? id, long? pwmsTxnId)
        {
            return DataAccess.QueryFirst<UserNotification>("SELECT * FROM \"UserNotification\" WHERE \"Id\" = @id OR (@pwmsTxnId::bigint > 0 AND \"PWMSTransId\" = @pwmsTxnId::bigint) ORDER BY \"Id\" LIMIT 1",
                new { id, pwmsTxnId });
        }

        /// <summary>
        /// Inserts a notification, or updates the one with the given id; returns its id, or -30 where a new notification
        /// names a PWMS transaction that another one names already
        /// </summary>
        public static long SaveNotification(UserNotification userNotification)
        {
            if (userNotification.Id == 0 && userNotification.PWMSTransId > 0 && GetUserNotification(null, userNotification.PWMSTransId) != null)
            {
                return -30;
            }
            return DataAccess.Save(userNotification, "Id");
        }

        /// <summary>
        /// A page (from 1) of the merchant's notifications, newest first; all of them where no page size is given
        /// </summary>
        public static List<UserNotification> GetMerchantNotifications(int merchantRefId, int pageNumber, int pageSize)
        {
            return DataAccess.Query<UserNotification>("SELECT * FROM \"UserNotification\" WHERE \"MerchantRefId\" = @merchantRefId ORDER BY \"Date\" DESC, \"Id\" DESC " +
                "LIMIT @limit OFFSET @offset", new { merchantRefId, limit = pageSize > 0 ? pageSize : (int?)null, offset = pageSize > 0 ? (System.Math.Max(pageNumber, 1) - 1) * pageSize : 0 });
        }

        /// <summary>
        /// How many notifications the merchant has (only those not seen yet where asked)
        /// </summary>
        public static int CountMerchantNotifications(int merchantRefId, bool unseenOnly)
        {
            return DataAccess.QueryFirst<int>("SELECT COUNT(*)::int FROM \"UserNotification\" WHERE \"MerchantRefId\" = @merchantRefId AND (NOT @unseenOnly OR NOT \"IsSeen\")",
                new { merchantRefId, unseenOnly });
        }

        /// <summary>
        /// Marks the merchant's notification seen; false where the merchant has no such notification
        /// </summary>
        public static bool SetNotificationSeen(long id, int merchantRefId)
        {
            return DataAccess.Execute("UPDATE \"UserNotification\" SET \"IsSeen\" = true WHERE \"Id\" = @id AND \"MerchantRefId\" = @merchantRefId", new { id, merchantRefId }) > 0;
        }
    }
}
