using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement.Invoice
{
    /// <summary>
    /// The invoice cloud's orders as the terminals' operations read them
    /// </summary>
    public static class InvoiceCloudOrders
    {
        /// <summary>
        /// The pay-link order of the merchant's terminal with the id (Invalid payment order id where the invoice cloud has
        /// none, or it is another merchant's or terminal's)
        /// </summary>
        public static OrderDetailsInqExternalRes GetTerminalOrder(long orderId, Merchant merchant, Terminal terminal, CUBELang language)
        {
            var order = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(new OrderDetailsInqExternalReq
            {
                OrderId = orderId,
                IncludeExpired = true,
                IgnoreVisitLog = true
            }, InvoiceCloudCommunicatorServices.OrderDetailsInq, language);
            if (order == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            if (orderId <= 0 || !order.Success || order.MerchantId != merchant.MerchantId || order.TerminalId != terminal.TerminalId)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidFetchOrderDetailsPoid);
            return order;
        }
    }
}
