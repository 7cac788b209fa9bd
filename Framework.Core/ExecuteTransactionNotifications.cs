using System;
using System.Collections.Generic;
using Common.Message.BankNotificationManagement;
using SOLRANEX.Utilities;

namespace Framework.Core
{
    /// <summary>
    /// The parts of the transaction operation that tell the merchant and the customer of a transaction
    /// </summary>
    public partial class ExecuteTransaction<T, R>
    {
        /// <summary>
        /// The receipt form of SendEmailAsync: configKeyNameToUse names the bank's template (a BankPropertyColumnNameConstants
        /// key) the subject and body were composed from; they are sent as they are
        /// </summary>
        public static void SendEmailAsync(string emailTo, string subject, string messageBody, bool isBodyHtml, List<MailDocument> attachments, string fromAddress,
            long? bankId, string configKeyNameToUse, BankNotificationModel bankNotificationModel = null)
        {
            SendEmailAsync(emailTo, subject, messageBody, isBodyHtml, attachments, fromAddress, bankId, null, true, bankNotificationModel);
        }

        /// <summary>
        /// Tells the merchant's users of the transaction: the user notification and its push (the card as masked)
        /// </summary>
        private void NotifyMerchantInTask(T requestParameter, R responseParameter, long braroNiaRefNo, string invoiceORexternalRefNumber)
        {
            AddNotificationAndPushNotificationForUser(requestParameter, maskedCardNo);
        }
    }
}
