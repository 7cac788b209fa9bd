/*
 * Records one movement of paper rolls in inventory: the roll's id, quantity, transaction type,
 * reason, acting user and time.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class InventoryItemsPaperRollHistory
    {
        /// <summary>
        /// The row carries a TotalCount and a UserName next to the UserId, so a listing can show
        /// them without further queries.
        /// </summary>
        public int TotalCount { get; set; }
        public string UserName { get; set; }
        public int Id { get; set; }
        public DateTime ActionDate { get; set; }
        public int Inventory_PaperRoll_Id { get; set; }
        public int Qty { get; set; }
        public string Reason { get; set; }
        public string TrxType { get; set; }
        public int UserId { get; set; }
    }
}
