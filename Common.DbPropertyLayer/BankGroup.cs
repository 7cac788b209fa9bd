namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A bank's group of merchant category codes (GroupCategoryCode rows), with the days after which its MoMo Pay transactions are settled automatically
    /// </summary>
    public class BankGroup
    {
        public long Id { get; set; }
        public long BankId { get; set; }
        public string Name { get; set; }
        public int AutoSettlementDays { get; set; }
    }
}
