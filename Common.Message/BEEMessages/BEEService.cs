namespace Common.Message.BEEMessages
{
    /// <summary>
    /// A service of a biller at BEE: its id, biller, name, whether its amount is fixed (and that amount, in pounds), and
    /// the list version that last changed it
    /// </summary>
    public class BEEService
    {
        public long Id { get; set; }
        public long BillerId { get; set; }
        public string BillerName { get; set; }
        public string Name { get; set; }
        public bool IsFixedAmount { get; set; }
        public decimal Amount { get; set; }
        public int Version { get; set; }
    }
}
