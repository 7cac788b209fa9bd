using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The BEE biller's billers, each with its services
    /// </summary>
    public class BillersInqRes : PayLinkResponseBase
    {
        public List<BillerInqData> Billers { get; set; }
    }
}
