namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The terminal's newest pushed order that waits for its payment
    /// </summary>
    public class LastPushOrderRes : PushOrderDetailsRes
    {
    }
}
