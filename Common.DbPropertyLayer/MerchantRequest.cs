using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A support ticket that a merchant opened about one of its terminals
    /// </summary>
    public class MerchantRequest
    {
        public long Id { get; set; }
        public int MerchantRefId { get; set; }
        public long? MerchantBranchId { get; set; }
        public int TerminalNodeId { get; set; }
        public int? RequestTypeId { get; set; }
        public int? SeverityTypeId { get; set; }
        public string RequestDetails { get; set; }
        public DateTime? RequestDateTime { get; set; }
        public bool? IsHandled { get; set; }
        public DateTime? CloseDate { get; set; }
        public int? CreatorId { get; set; }
    }
}
