namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks to send a pay-link order's notification to its payer again (by the notification method and value given, else the order's)
    /// </summary>
    public class ResendOrderNotificationRequest : PayLinkRequestBase
    {
        public long OrderId { get; set; }
        public string NotificationId { get; set; }
        public string NotificationValue { get; set; }
        public string Message { get; set; }
    }
}
