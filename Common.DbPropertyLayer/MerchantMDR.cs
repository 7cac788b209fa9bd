namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A merchant discount rate of a settlement, for a channel and terminal type, in a version
    /// </summary>
    public class MerchantMDR
    {
        public long Id { get; set; }
        public long MerchantSettlementId { get; set; }
        public int? ChannelId { get; set; }
        public int? TerminalTypeId { get; set; }
        public int VersionStatus { get; set; }
        public int MDRType { get; set; }
        public decimal MaxMDRLimits { get; set; }
        public decimal MDRFlat { get; set; }
        public decimal MDRValue { get; set; }
        public decimal MinMDRLimits { get; set; }
    }
}
