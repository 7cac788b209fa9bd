namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The pushed order's status after the cancellation
    /// </summary>
    public class CancelPushOrderRes : PayLinkResponseBase
    {
        public long PushOrderId { get; set; }
        public string Status { get; set; }
    }
}
