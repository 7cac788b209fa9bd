/*
 * Holds one terminal's settings: its ids, name, type, status, bank and merchant links, feature
 * flags, update schedule and web-terminal fields. Nullable properties are links or settings that
 * may be missing. Bool flags read false and ints read 0 when unset.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Terminal
    {
        public int NodeId { get; set; }
        public bool YallaPay { get; set; }
        public int? MerchantRefId { get; set; }
        /// <summary>
        /// This is a decimal rather than an integer type, so a long numeric id keeps every digit
        /// exactly.
        /// </summary>
        public decimal TerminalId { get; set; }
        public string Name { get; set; }
        public long? TerminalTypeId { get; set; }
        public bool IsMVisa { get; set; }
        public bool IsTahweel { get; set; }
        public int Status { get; set; }
        public int? ConfigurationProfile_Id { get; set; }
        public bool IsUpdated { get; set; }
        public bool IsUpdateNow { get; set; }
        public long? mVisaAccountId { get; set; }
        public bool SuspendTahweel { get; set; }
        public int? TerminalTemplateId { get; set; }
        /// <summary>
        /// UpdateStartDate, UpdateTimeFrom and UpdateTimeTo are each nullable on their own, so any
        /// of them can be null while the others are set.
        /// </summary>
        public DateTime? UpdateStartDate { get; set; }
        public TimeSpan? UpdateTimeFrom { get; set; }
        public TimeSpan? UpdateTimeTo { get; set; }
        public int? WalletAccountId { get; set; }
        public string AcquirerTerminalId { get; set; }
        public int? ApplicationVersionId { get; set; }
        public long? BankId { get; set; }
        public long? BulkTerminalMasterId { get; set; }
        public DateTime? DeployDate { get; set; }
        public long? DigQRNodeId { get; set; }
        public bool IsCard { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsPayOnDelivery { get; set; }
        public bool SuspendmVisa { get; set; }
        public string TerminalEmail { get; set; }
        public string WT_Domain { get; set; }
        public int? WT_HostRefId { get; set; }
        public string WT_PublicKey { get; set; }
        /// <summary>
        /// SID and Token are plain strings, and nothing here checks their format.
        /// </summary>
        public string SID { get; set; }
        public string Token { get; set; }
        public bool AllowRefund { get; set; }
        public bool IsDefaultTerminal { get; set; }
    }
}
