namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A BIN of the cards that the bank takes installments from
    /// </summary>
    public class InstallmentBin
    {
        public long Id { get; set; }
        public long BankId { get; set; }
        public string Bin { get; set; }
    }
}
