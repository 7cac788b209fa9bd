namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A signed-in terminal's sign of life, with the session its sign-in opened
    /// </summary>
    public class KeepAliveRequest : CubeTerminalRequestBase
    {
        public string SessionToken { get; set; }
    }
}
