/*
 * Records one action on an inventory terminal: the action text, notes, the status it was set to,
 * the optional acting user and the time.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class InventoryTerminalHistory
    {
        public int Id { get; set; }
        public int InventoryId { get; set; }
        public string Action { get; set; }
        public string Notes { get; set; }
        public int TerminalStatusId { get; set; }
        public int? UserId { get; set; }
        public DateTime ActionDate { get; set; }
        public int TotalCount { get; set; }
        /// <summary>
        /// UserName sits beside the nullable UserId, so rows with no user can leave both unset.
        /// </summary>
        public string UserName { get; set; }
    }
}
