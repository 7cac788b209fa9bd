namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A rule of a bank's MDR template (BankMDRTemplateId): the channel and the kinds of exceptional rates it holds (BankMDRExceptional rows)
    /// </summary>
    public class MDRTemplate
    {
        public long Id { get; set; }
        public long BankMDRTemplateId { get; set; }
        public int ChanelId { get; set; }
        public string RuleOrder { get; set; }
        public bool IsAmountRule { get; set; }
        public bool IsBinRule { get; set; }
        public bool IsInstallment { get; set; }
        public bool IsMCCRule { get; set; }
        public bool IsMIDRule { get; set; }
        public bool IsSeasonalRule { get; set; }
    }
}
