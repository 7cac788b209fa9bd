using Framework.Definitions.Transform;
using System;

namespace Common.Message.DasboardMessages
{
    /// <summary>
    /// The terminals of the bank and merchant (each may be left out) that stored no transaction in the period (each end may be left out), one page of them
    /// </summary>
    public class FetchInactiveTerminalTableReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int? MerchantRefId { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
