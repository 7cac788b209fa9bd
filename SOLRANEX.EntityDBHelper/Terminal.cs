/*
 * Extends the Terminal row with the accounts and child rows that a unit-of-work save of a terminal
 * writes along with it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a Terminal row
    /// </summary>
    public class Terminal : Common.DbPropertyLayer.Terminal
    {
        /// <summary>
        /// Repository.Key falls back to NodeId when the type has no [Key] property and no Id
        /// property.
        /// </summary>
        public int NodeId { get; set; }
        public ICollection<TerminalMerchant> TerminalMerchants { get; set; } = new List<TerminalMerchant>();
        public ICollection<TerminalAssignedTemplate> TerminalAssignedTemplates { get; set; } = new List<TerminalAssignedTemplate>();
        public ICollection<InventoryItems_InventoryTerminal> InventoryItems_InventoryTerminal { get; set; } = new List<InventoryItems_InventoryTerminal>();
        public mVisaAccount mVisaAccount { get; set; }
        /// <summary>
        /// Save stores the saved wallet's key in a WalletAccountId property, if the type has one.
        /// </summary>
        public WalletAccount WalletAccount { get; set; }
        public VposTerminalConfig VposTerminalConfig { get; set; }
        [NotMapped]
        public decimal TerminalID { get { return TerminalId; } set { TerminalId = value; } }
        public ICollection<TerminalActivationAudit> TerminalActivationAudits { get; set; } = new List<TerminalActivationAudit>();
    }
}
