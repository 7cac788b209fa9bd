/*
 * Returns a merchant's invoice dashboard totals from the invoice cloud service. ValidateRequest
 * rejects a null request, or a zero merchant or terminal id. Execute checks that the merchant and
 * terminal exist in the database, that the terminal's node links them, and that the merchant's
 * bank has a cached configuration. Only then does it ask the service for totals and copy the paid
 * and unpaid amounts and counts into the response. Each failed check throws, so Success is set
 * only at the end of a complete run.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using Framework.Manager;

namespace SOLRANEX.YallaBillManagement.Invoice
{
    /// <summary>
    /// Closed form that binds the generic operation to the concrete dashboard request and response
    /// types.
    /// </summary>
    public class FetchMerchantDashboard : FetchMerchantDashboard<FetchMerchantDashboardReq, FetchMerchantDashboardRes>
    {
    }
    public class FetchMerchantDashboard<T, R> : YallaBillOperationBase<T, R>
       where T : FetchMerchantDashboardReq, new()
       where R : FetchMerchantDashboardRes, new()
    {
        /// <summary>
        /// A zero MerchantId or TerminalId counts as absent, and each gets its own error code.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidFetchOrderDetailsPoid);
            }
            if (requestParameter.MerchantId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }
            if (requestParameter.TerminalId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            Common.DbPropertyLayer.Merchant merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);

            if (merchant == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }

            Common.DbPropertyLayer.Terminal terminal = SOLRANEX.DBHelper.TerminalDBHelper.GetTerminalByTerminalId(requestParameter.TerminalId);

            if (terminal == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }

            // The terminal's NodeId and the merchant's MerchantRefId must resolve to a link row. A
            // terminal that exists but has no link to this merchant fails here with the
            // terminal-id error.
            Common.DbPropertyLayer.TerminalMerchant terminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId, merchant.MerchantRefId);

            if (terminalMerchant == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }

            // A merchant with no BankId is looked up as bank 0, so it passes only if a
            // configuration is cached under 0.
            if (CacheManager.Instance.GetBankConfiguration(merchant.BankId ?? 0) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);
            }


            FetchMerchantDashboardExternalReq orderReminderRequest = new FetchMerchantDashboardExternalReq()
            {
                MerchantId = requestParameter.MerchantId,
                TerminalId = requestParameter.TerminalId,
            };

            // Only the two ids from the request are sent; the database records loaded above serve
            // as checks and are not forwarded.
            FetchMerchantDashboardExternalRes reminderResponse = InvoiceCloudCommunicator.Instance.SendRequest<FetchMerchantDashboardExternalRes>(orderReminderRequest, InvoiceCloudCommunicatorServices.FetchMerchantDashboard);

            // A null reply becomes a system connection error. A reply the service marks
            // unsuccessful becomes a business error with its own message.
            if (reminderResponse == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }

            if (!reminderResponse.Success)
            {
                throw new SOLRANEXBusinessException(reminderResponse.Message);
            }

            // The five totals are copied as returned, with no recomputation here.
            responseParameter.TotalAmountNotPaid = reminderResponse.TotalAmountNotPaid;
            responseParameter.TotalAmountPaid = reminderResponse.TotalAmountPaid;
            responseParameter.TotalCountInvoices = reminderResponse.TotalCountInvoices;
            responseParameter.TotalCountNotPaid = reminderResponse.TotalCountNotPaid;
            responseParameter.TotalCountPaid = reminderResponse.TotalCountPaid;

            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;


        }
    }
}
