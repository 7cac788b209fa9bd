namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Whether the notification went
    /// </summary>
    public class ResendOrderNotificationResponse : PayLinkResponseBase
    {
    }
}
