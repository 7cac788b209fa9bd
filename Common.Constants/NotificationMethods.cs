/*
 * Lists eight notification method combinations, numbered 0 to 7 in declaration order.
 */
namespace Common.Constants
{
    public enum NotificationMethods
    {
        Alwayse,
        ApplicationPopupAndEmail,
        ApplicationPopupAndSMS,
        Both,
        Email,
        EmailAndSMS,
        SMS,
        SMSAndEmailAndApplicationPopup,
    }
}
