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
    }
}
