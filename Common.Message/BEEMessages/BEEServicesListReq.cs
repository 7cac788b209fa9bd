using Common.Message.CubeMessages;

namespace Common.Message.BEEMessages
{
    /// <summary>
    /// Asks BEE for its services changed since the list version that the terminal holds (0: all)
    /// </summary>
    public class BEEServicesListReq : CubeTerminalRequestBase
    {
        public int ListVersion { get; set; }
    }
}
