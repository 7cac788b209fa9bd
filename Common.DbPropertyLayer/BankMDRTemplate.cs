namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A bank's MDR exception template; its rules are MerchantMDRExpTemplate rows kept under the template's id
    /// </summary>
    public class BankMDRTemplate
    {
        public long Id { get; set; }
        public long BankId { get; set; }
        public string Name { get; set; }
        public int TerminalTypeId { get; set; }
    }
}
