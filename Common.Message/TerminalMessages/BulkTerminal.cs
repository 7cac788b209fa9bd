/*
 * Holds one bulk terminal record: TerminalID is a nullable decimal and every other field is a
 * string, so flag-like columns such as CardEnabled, mVisa and MeezaDigital stay raw text and any
 * parsing happens wherever the record is consumed.
 */
using Common.DbPropertyLayer;
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class BulkTerminal
    {
        /// <summary>
        /// Decimal rather than an integer type, like the decimal PrimaryMerchantId in
        /// DeployTerminalRes; null when absent.
        /// </summary>
        public decimal? TerminalID { get; set; }
        public string AppVersionNo { get; set; }
        public string BranchCode { get; set; }
        public string CardEnabled { get; set; }
        public string DigitalTerminalQR { get; set; }
        public string MeezaDigital { get; set; }
        public string MerchantAcquiringID { get; set; }
        public string mVisa { get; set; }
        public string NotificationMethod { get; set; }
        public string TemplateName { get; set; }
        public string TerminalAcquiringID { get; set; }
        public string TerminalName { get; set; }
        public string TerminalSerial { get; set; }
        public string TerminalType { get; set; }
        public string UPGMerchantID { get; set; }
        public string UserEmail { get; set; }
        public string UserFullName { get; set; }
        public string UserMobileNumber { get; set; }
        public string UserNameType { get; set; }
        public string WT_Domain { get; set; }
    }
}
