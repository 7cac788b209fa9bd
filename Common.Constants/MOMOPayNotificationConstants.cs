/*
 * Holds the MOMOPayNotificationType kinds and three string keys; each key's text is the same as
 * its constant's name, for example GetAccessTokenURL is "GetAccessTokenURL".
 */
namespace Common.Constants
{
    public class MOMOPayNotificationConstants
    {
        public enum MOMOPayNotificationType
        {
            OneToOne,
            OneToOneExternal,
        GetAccessTokenSMSVersionTwo,
        NotificationV0,
        SMSVersionTwo,
        }
        public const string GetAccessTokenURL = "GetAccessTokenURL";
        public const string NotificationURL = "NotificationURL";
        public const string SMSMTURL = "SMSMTURL";
    }
}
