using Framework.Definitions.Cube;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The Cube service's answer to a terminal: Success, and where it failed the error ticket and the reason
    /// (ERR-<id>:<reason>) in MWMessage
    /// </summary>
    public class CubeTerminalResponseBase : CubeResponseBase
    {
        public string MWActionCode { get; set; }
        public string MWMessage { get; set; }
    }
}
