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
        AuthMVisaMerchantCredit,
        AuthMVisaMerchantDebit,
        MERCHANT_APPRVOED_REFUNDED,
        mVisaRefundConsumer,
        mVisaReversalConsumer,
        P2M_Refund,
        RefundSaleResMessage,
        TRANSACTION_AUTHORISATION,
        TRANSACTION_AUTHORISATION_REFUND,
        TransactionReceivedMessage,
        TransactionSentMessage,
        Payment_link_transaction,
        Payment_send,
        Refund_from,
        Void_transaction,
    }
}
