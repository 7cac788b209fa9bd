/*
 * Asks the invoice cloud service to send a reminder for an existing order. ValidateRequest
 * requires a request with a non-zero MerchantId and a non-blank OrderKey. Execute confirms the
 * merchant exists and its bank has a cached configuration. It then forwards the merchant and
 * terminal ids, the order key, and the merchant's IsTahweel and IsmVisa flags. No data from the
 * reply is copied back; only success is recorded.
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
    public class SendOrderReminder : SendOrderReminder<SendOrderReminderReq, SendOrderReminderRes>
    {
    }
    public class SendOrderReminder<T, R> : YallaBillOperationBase<T, R>
       where T : SendOrderReminderReq, new()
       where R : SendOrderReminderRes, new()
    {
        /// <summary>
        /// TerminalId is not checked, so a zero value is passed to the service unchanged. A
        /// whitespace-only OrderKey is refused.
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
            if (string.IsNullOrWhiteSpace(requestParameter.OrderKey))
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidConfirmPaymentOrderId);
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {

            // Only the merchant is looked up here; unlike the dashboard and details operations,
            // there is no terminal or terminal-merchant check.
            Common.DbPropertyLayer.Merchant merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);

            if (merchant == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }
            if (CacheManager.Instance.GetBankConfiguration(merchant.BankId ?? 0) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);
            }


            // IsTahweel and IsmVisa come from the merchant's database row, not from the caller.
            SendOrderReminderExternalReq orderReminderRequest = new SendOrderReminderExternalReq()
            {
                MerchantId = requestParameter.MerchantId,
                TerminalId = requestParameter.TerminalId,
                IsTahweel = merchant.IsTahweel,
                IsmVisa = merchant.IsmVisa,
                OrderKey = requestParameter.OrderKey,
            };

            SendOrderReminderExternalRes reminderResponse = InvoiceCloudCommunicator.Instance.SendRequest<SendOrderReminderExternalRes>(orderReminderRequest, InvoiceCloudCommunicatorServices.SendReminder);

            // A null reply maps to a system connection error. An unsuccessful reply maps to a
            // business error with the service's message.
            if (reminderResponse == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }

            if (!reminderResponse.Success)
            {
                throw new SOLRANEXBusinessException(reminderResponse.Message);
            }

            // Apart from its success, nothing from the reply is copied to the response.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;


        }
    }
}
