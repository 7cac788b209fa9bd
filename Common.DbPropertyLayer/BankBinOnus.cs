namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A BIN of the bank's own cards (on-us)
    /// </summary>
    public class BankBinOnus
    {
        public long Id { get; set; }
        public long BankId { get; set; }
        public string Bin { get; set; }
    }
}
