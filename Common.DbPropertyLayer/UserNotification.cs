/*
 * Holds one notification to a user: sender and recipient with their names, message text in Message
 * and MessageAr, and an ISOQR string. It also carries paid and seen flags and the merchant and
 * transaction ids.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class UserNotification
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        public string From { get; set; }
        public string FromName { get; set; }
        public string ISOQR { get; set; }
        public bool IsPaid { get; set; }
        public int MerchantRefId { get; set; }
        public string Message { get; set; }
        public string MessageAr { get; set; }
        /// <summary>
        /// PWMSTransId is non-nullable and reads 0 when unset, while TransId is nullable.
        /// </summary>
        public long PWMSTransId { get; set; }
        public string To { get; set; }
        public string ToName { get; set; }
        public long? TransId { get; set; }
        /// <summary>
        /// The merchant app marked the notification seen (ChangeNotificationSeen)
        /// </summary>
        public bool IsSeen { get; set; }
    }
}
