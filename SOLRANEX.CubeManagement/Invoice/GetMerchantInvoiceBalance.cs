/*
 * Reads the invoice cloud's totals for the requesting merchant and terminal: counts of all, paid
 * and unpaid invoices, plus paid and unpaid amounts. These are copied into the response.
 */
using Common.Constants;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement.Invoice
{
    public class GetMerchantInvoiceBalance : GetMerchantInvoiceBalance<GetMerchantInvoiceBalanceReq, GetMerchantInvoiceBalanceRes>
    {
    }

    /// <summary>
    /// The invoice cloud's totals of the merchant's orders of the terminal, paid and not paid (the dashboard that
    /// YallaBill's FetchMerchantDashboard reads)
    /// </summary>
    public class GetMerchantInvoiceBalance<T, R> : CubeTerminalOperationBase<T, R>
        where T : GetMerchantInvoiceBalanceReq, new()
        where R : GetMerchantInvoiceBalanceRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            // The merchant and terminal ids come from the resolved request merchant and terminal,
            // so a terminal only sees its own totals.
            var dashboard = InvoiceCloudCommunicator.Instance.SendRequest<FetchMerchantDashboardExternalRes>(new FetchMerchantDashboardExternalReq
            {
                MerchantId = RequestMerchant.MerchantId,
                TerminalId = RequestTerminal.TerminalId
            }, InvoiceCloudCommunicatorServices.FetchMerchantDashboard, RequestLanguage);
            // With a null reply Answered gets false and a null message through the `?.` checks.
            // The totals below are read from the reply afterwards.
            Answered(dashboard, dashboard?.Success == true, dashboard?.Message);

            responseParameter.TotalCountInvoices = dashboard.TotalCountInvoices;
            responseParameter.TotalCountPaid = dashboard.TotalCountPaid;
            responseParameter.TotalAmountPaid = dashboard.TotalAmountPaid;
            responseParameter.TotalCountNotPaid = dashboard.TotalCountNotPaid;
            responseParameter.TotalAmountNotPaid = dashboard.TotalAmountNotPaid;
        }
    }
}
