/*
 * Sends an SMS text to a number, with an optional log id, bank id and notification model.
 */
using Common.Message.BankNotificationManagement;

namespace Framework.Interfaces
{
    public interface ISms
    {
        bool SendSms(string toMobileNumber, string smsMessage, string logMessage, long communicationLogId = 0, long? bankId = null, BankNotificationModel bankNotificationModel = null);
    }
}
