/*
 * Holds a terminal in inventory: serial number, type, optional model, optional bank, status, the
 * terminal node it was deployed as, and its purchase and deploy dates.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class InventoryTerminal
    {
        public int Id { get; set; }
        public string SerialNumber { get; set; }
        public int TerminalTypeId { get; set; }
        public int? TerminalModelId { get; set; }
        public long? BankId { get; set; }
        public int StatusId { get; set; }
        public long? TerminalNodeId { get; set; }
        public DateTime? PurchasedDate { get; set; }
        public DateTime? DeployDate { get; set; }
        /// <summary>
        /// IsDeleted flags the row; readers that want live stock have to check it.
        /// </summary>
        public bool IsDeleted { get; set; }
        public int TotalCount { get; set; }
    }
}
