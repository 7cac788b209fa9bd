/*
 * Flat row shape for terminal search results that puts terminal, type, merchant, location and
 * deployment fields into one object so they can be listed without nesting.
 */
using Common.DbPropertyLayer;
using System;

namespace Common.Message.TerminalMessages
{
    /// <summary>
    /// A row of a terminal search: the terminal with its type, merchant and inventory
    /// </summary>
    public class TerminalSearchModel
    {
        /// <summary>
        /// NodeId is an int here, while TerminalNodesModel declares its NodeId as a long.
        /// </summary>
        public int NodeId { get; set; }
        public decimal TerminalId { get; set; }
        public string Name { get; set; }
        public int? TerminalTypeId { get; set; }
        public string TerminalType { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// MerchantId is a decimal? and MerchantRefID an int?, so both can be null on a row.
        /// </summary>
        public decimal? MerchantId { get; set; }
        public int? MerchantRefID { get; set; }
        public string MerchantName { get; set; }
        public bool MerchantIsPayLink { get; set; }
        public int Status { get; set; }
        public bool IsUpdated { get; set; }
        public string AcquirerTerminalId { get; set; }
        public string Lang { get; set; }
        /// <summary>
        /// Lang and Lat are kept as strings, so this class enforces no numeric format on them.
        /// </summary>
        public string Lat { get; set; }
        public string BranchCode { get; set; }
        public string MeezaDigitalID { get; set; }
        public string mVisaID { get; set; }
        public DateTime? DeployDate { get; set; }
        public bool CanBeDeleted { get; set; }
        /// <summary>
        /// TotalCount is carried on every row, separately from SearchTerminalRes.TotalCount.
        /// </summary>
        public int TotalCount { get; set; }
    }
}
