/*
 * Holds a SIM card in inventory: serial number, operator, optional bank, status, the terminal it
 * went into, and its purchase and deploy dates.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class InventorySIMCard
    {
        public int Id { get; set; }
        public string SerialNumber { get; set; }
        public string Operator { get; set; }
        public long? BankId { get; set; }
        public int StatusId { get; set; }
        /// <summary>
        /// StatusName sits beside StatusId so that a listing can show the status text directly.
        /// </summary>
        public string StatusName { get; set; }
        public long? TerminalNodeId { get; set; }
        /// <summary>
        /// The terminal is referenced two ways: TerminalNodeId as long? and TerminalId as decimal?,
        /// and both are null while the card is not deployed.
        /// </summary>
        public decimal? TerminalId { get; set; }
        public DateTime? PurchasedDate { get; set; }
        public DateTime? DeployDate { get; set; }
        public bool IsDeleted { get; set; }
        public int TotalCount { get; set; }
    }
}
