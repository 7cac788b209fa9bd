namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The terminal's configuration (the XML that its deploy wrote) as JSON, and its version
    /// </summary>
    public class ConfigFileConverterRes : CubeTerminalResponseBase
    {
        public string ConfigurationJson { get; set; }
        public string ConfigurationVersionMD5 { get; set; }
    }
}
