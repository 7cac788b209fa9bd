namespace Common.Constants
{
    public enum NotificationMessagesEnum
    {
        Payment_Received,
        Payment_Request,
        PUSH_PAYMENT_PAID_MESSAGE,
        Refund_Received,
        Refund_Request,
        Request_Money,
    }
}
