using Framework.Definitions.Cube;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A terminal's request to the Cube service: its merchant's id (CardAcceptorIDcode) and its own
    /// (CardAcceptorTerminalID), its local time, and the secure hash of its fields, keyed as a sale's
    /// </summary>
    public class CubeTerminalRequestBase : CubeRequestBase
    {
        public string CardAcceptorIDcode { get; set; }
        public string CardAcceptorTerminalID { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string SecureHash { get; set; }
    }
}
