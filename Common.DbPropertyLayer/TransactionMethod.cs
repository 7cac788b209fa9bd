namespace Common.DbPropertyLayer
{
    /// <summary>
    /// How a card was read (the POS entry mode)
    /// </summary>
    public class TransactionMethod
    {
        public long Id { get; set; }
        public string Describtion { get; set; }
    }
}
