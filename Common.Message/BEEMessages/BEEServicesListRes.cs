using Common.Message.CubeMessages;
using System.Collections.Generic;

namespace Common.Message.BEEMessages
{
    /// <summary>
    /// The services changed since the terminal's version and BEE's current list version
    /// </summary>
    public class BEEServicesListRes : CubeTerminalResponseBase
    {
        public int ListVersion { get; set; }
        public List<BEEService> Services { get; set; }
    }
}
