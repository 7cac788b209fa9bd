namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A terminal's sign-in with its user's name and password
    /// </summary>
    public class TerminalLoginModel : CubeTerminalRequestBase
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
