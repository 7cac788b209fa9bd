namespace Common.Constants
{
    /// <summary>
    /// The invoice cloud's services; each is the last part of the address a request goes to
    /// </summary>
    public enum InvoiceCloudCommunicatorServices
    {
        CancelPaymentOrder,
        FetchMerchantDashboard,
        FetchOrderDetails,
        InitiateOrderExternal,
        OrderPaymentsSearchEx,
        OrdersSearchEx,
        SendReminder,
        CancelPaymentOrderEx,
        GetOrderDetailsExternal,
        OrderDetailsInq,
        OrderDetailInq,
        ConfirmPaymentOrderEx,
        FetchPaymentOrderDetails,
        Initiate_Order,
        OrderPaymentsSearch,
        OrdersSearch,
        ResendNotification,
        ConfirmPaymentOrder,
        ConfirmPaymentOrderRevert,
        FetchInvoiceEx,
        NotifyInvoice,
        OrderStatusInqEx,
        UpdatePaymentOrderStatus,
        VoidInvoicePayment,
        GetInvoiceExternal,
        CPConfirmPayment,
        CPOrderDetailsInq,
    }
}
