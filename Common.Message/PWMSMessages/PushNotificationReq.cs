/*
 * Notification request carrying sender and receiver ids and names, amount text in two forms, an
 * ISOQR string, a merchant id, a notification type, a PWMS transaction id, local date time text
 * and a secure hash.
 */
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.PWMSMessages
{
    public class PushNotificationReq : CubeRequestBase
    {
        public string DateTimeLocalTrxn { get; set; }
        public string FormatAmount { get; set; }
        /// <summary>
        /// A second preformatted amount string. Neither this nor FormatAmount is derived from the
        /// other here.
        /// </summary>
        public string FormatAmount_Ar { get; set; }
        public string From { get; set; }
        public string FromName { get; set; }
        public string ISOQR { get; set; }
        public decimal MerchantId { get; set; }
        public int NotificationType { get; set; }
        public int PWMSTxnId { get; set; }
        public string SecureHash { get; set; }
        public string To { get; set; }
        public string ToName { get; set; }
    }
}
