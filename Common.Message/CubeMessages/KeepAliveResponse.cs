using System;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// Whether the terminal has taken its configuration's last version (IsUpdated) or is to take it now (IsUpdateNow), that
    /// version, and the server's time
    /// </summary>
    public class KeepAliveResponse : CubeTerminalResponseBase
    {
        public bool IsUpdated { get; set; }
        public bool IsUpdateNow { get; set; }
        public string ConfigurationVersionMD5 { get; set; }
        public DateTime ServerDateTime { get; set; }
    }
}
