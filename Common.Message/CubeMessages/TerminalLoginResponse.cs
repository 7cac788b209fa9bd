namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A terminal's session (SessionToken, which KeepAlive names) with its merchant's and its own names and its
    /// configuration's version
    /// </summary>
    public class TerminalLoginResponse : CubeTerminalResponseBase
    {
        public string SessionToken { get; set; }
        public long NodeId { get; set; }
        public string TerminalName { get; set; }
        public string MerchantName { get; set; }
        public string ConfigurationVersionMD5 { get; set; }
    }
}
