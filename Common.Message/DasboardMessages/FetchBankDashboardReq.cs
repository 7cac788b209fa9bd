using Framework.Definitions.Transform;
using System;

namespace Common.Message.DasboardMessages
{
    /// <summary>
    /// The bank's dashboard (all banks' where none is given) over the transactions of the period (each end may be left out)
    /// </summary>
    public class FetchBankDashboardReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
