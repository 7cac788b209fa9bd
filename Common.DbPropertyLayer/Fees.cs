namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A fee of a bank (the system's, or a type's): flat, or a percentage within a minimum and maximum
    /// </summary>
    public class Fees
    {
        public int Id { get; set; }
        public long? BankId { get; set; }
        public int? TypeId { get; set; }
        public int TypeValue { get; set; }
        public bool IsSystem { get; set; }
        public string Name { get; set; }
        public decimal FlatFee { get; set; }
        public decimal? Percentage { get; set; }
        public decimal? PercentMin { get; set; }
        public decimal? PercentMax { get; set; }
    }
}
