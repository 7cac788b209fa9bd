using Framework.Definitions.Transform;
using System;

namespace Common.Message.DasboardMessages
{
    /// <summary>
    /// The merchant's dashboard over the transactions of the period (each end may be left out)
    /// </summary>
    public class FetchMerchantDashboardReq : TransformRequestBase
    {
        public int MerchantRefId { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
