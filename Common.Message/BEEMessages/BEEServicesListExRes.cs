using System.Collections.Generic;

namespace Common.Message.BEEMessages
{
    /// <summary>
    /// BEE's services changed since the version asked and its current list version
    /// </summary>
    public class BEEServicesListExRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public int ListVersion { get; set; }
        public List<BEEService> Services { get; set; }
    }
}
