using Common.Message.CubeMessages;
using System.Collections.Generic;

namespace Common.Message.BEEMessages
{
    /// <summary>
    /// The biller's services at BEE
    /// </summary>
    public class FetchBillerServicesRes : CubeTerminalResponseBase
    {
        public List<BEEService> Services { get; set; }
    }
}
