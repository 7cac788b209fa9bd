/*
 * Returns one of the terminal's pay-link orders, after checking it belongs to the requesting
 * merchant and terminal.
 */
using Common.Message.CubeMessages.InvoiceCloudMessages;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class GetOrderDetails : GetOrderDetails<GetOrderDetailsReq, GetOrderDetailsRes>
    {
    }

    /// <summary>
    /// A pay-link order of the terminal as the invoice cloud keeps it (the merchant's GetOrderDetailsService reads the
    /// same for a portal user)
    /// </summary>
    public class GetOrderDetails<T, R> : CubeTerminalOperationBase<T, R>
        where T : GetOrderDetailsReq, new()
        where R : GetOrderDetailsRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            // An order id that is zero or negative, unknown, or owned by another merchant or
            // terminal throws here. Expired orders are still found, because the lookup includes
            // them.
            var order = InvoiceCloudOrders.GetTerminalOrder(requestParameter.OrderId, RequestMerchant, RequestTerminal, RequestLanguage);
            // The id echoed is the cloud's, taken from the looked-up order.
            responseParameter.OrderId = order.Id;
            responseParameter.OrderKey = order.OrderKey;
            responseParameter.Amount = order.Amount;
            responseParameter.Currency = order.Currency;
            responseParameter.OrderStatusId = order.OrderStatusId;
            responseParameter.OrderStatus = order.OrderStatus;
            responseParameter.IsPaid = order.IsPaid;
            responseParameter.NumberOfPayment = order.NumberOfPayment;
            responseParameter.MaxNumberOfPayment = order.MaxNumberOfPayment;
            responseParameter.PayerName = order.PayerName;
            responseParameter.BillerRefNumber = order.BillerRefNumber;
            responseParameter.ExpiryDateTime = order.ExpiryDateTime;
        }
    }
}
