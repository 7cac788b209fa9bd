using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The merchant's approved transactions of the period a day (or a month) each
    /// </summary>
    public class BuildTransactionChartReq : PayLinkRequestBase
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public bool IsMonthly { get; set; }
    }
}
