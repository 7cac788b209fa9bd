namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The transaction whose signature was stored
    /// </summary>
    public class SignatureResponseModel : CubeTerminalResponseBase
    {
        public long SystemReference { get; set; }
    }
}
