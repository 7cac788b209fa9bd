using System.Collections.Generic;

namespace Common.Message.BEEMessages
{
    /// <summary>
    /// The biller's services at BEE
    /// </summary>
    public class BEEBillerServicesExRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public List<BEEService> Services { get; set; }
    }
}
