namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The card holder's signature (an image, base64) of a stored transaction of the terminal (its SystemReference)
    /// </summary>
    public class TransactionSignature : CubeTerminalRequestBase
    {
        public long SystemReference { get; set; }
        public string Signature { get; set; }
    }
}
