using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A merchant category code in one of a bank's groups, with the group's settings (the days after which a MoMo Pay transaction is settled automatically, copied from its BankGroup)
    /// </summary>
    public class GroupCategoryCode
    {
        public long Id { get; set; }
        public long GroupId { get; set; }
        public long BankId { get; set; }
        public long CategoryCodeId { get; set; }
        public int AutoSettlementDays { get; set; }
    }
}
