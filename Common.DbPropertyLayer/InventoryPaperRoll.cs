/*
 * Holds a stock of paper rolls at a location, optionally tied to a bank, with a quantity and a
 * deletion flag.
 */
namespace Common.DbPropertyLayer
{
    public class InventoryPaperRoll
    {
        public int Id { get; set; }
        public string Location { get; set; }
        public long? BankId { get; set; }
        public int Qty { get; set; }
        public bool IsDeleted { get; set; }
        public int TotalCount { get; set; }
    }
}
