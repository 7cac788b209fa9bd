using System.Collections.Generic;
using Common.Message.BEEMessages;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A biller of the BEE biller's list and its services
    /// </summary>
    public class BillerInqData
    {
        public long BillerId { get; set; }
        public string BillerName { get; set; }
        public List<BEEService> Services { get; set; }
    }
}
