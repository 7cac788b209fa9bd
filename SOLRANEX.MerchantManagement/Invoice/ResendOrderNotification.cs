/*
 * Resends an order notification through the invoice cloud service. The request is checked for
 * presence and non-zero merchant and terminal ids. Execute then loads the merchant, the terminal
 * and the merchant's bank configuration, and derives the isTahweel and ismVisa flags from terminal
 * and bank settings. It forwards an extended request to the ResendNotification service and turns a
 * missing or unsuccessful reply into an exception.
 */
#region using directives
using System.Collections.Generic;
using Framework.Core;
using Common.Constants;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Common.Exceptions;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.DBHelper;
using Framework.Manager;
using Common.DbPropertyLayer;
using Common.Constants.Resources;
#endregion

namespace SOLRANEX.MerchantManagement.Invoice
{
    #region ResendOrderNotification

    /// <summary>
    /// Closes the generic operation over the base request and response types.
    /// </summary>
    public class ResendOrderNotification : ResendOrderNotification<ResendOrderNotificationReq, ResendOrderNotificationRes>
    {
    }

    public class ResendOrderNotification<T, R> : TransformOperationBase<T, R>
        where T : ResendOrderNotificationReq, new()
        where R : ResendOrderNotificationRes, new()
    {

        #region Methods
        /// <summary>
        /// Checks only that the request exists and that MerchantId and TerminalId are non-zero.
        /// NotificationId, Message and OrderKey pass through unchecked.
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
            // The merchant and terminal lookups each throw when nothing is found, so the code
            // below can dereference both without null checks.
            Merchant Merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);
            if (Merchant == null)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);

            Terminal _Terminal = TerminalDBHelper.GetTerminalByTerminalId(requestParameter.TerminalId);

            if (_Terminal == null)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);

            // A null BankId becomes 0 through GetValueOrDefault. A missing configuration for that
            // id throws BankConfigurationMissing.
            BankConfiguration BankConfiguration = CacheManager.Instance.GetBankConfiguration(Merchant.BankId.GetValueOrDefault());

            if (BankConfiguration == null)
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);
            bool isTahweel = false;
            bool ismVisa = false;
            var MerchantName = Merchant.MerchantName;
            // For terminal types 103 and 105, an inactive terminal throws. The flags come from the
            // parent terminal at DigQRNodeId: both terminals must be active and have the feature
            // set, the bank must allow it, and the parent must not be suspended. If DigQRNodeId is
            // null or the parent is not found, both flags stay false.
            if (_Terminal.TerminalTypeId == 103 || _Terminal.TerminalTypeId == 105)
            {
                if (_Terminal.Status != (int)Enumerations.RecordStatus.Active)
                    throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.TerminalIsInactive);

                if (_Terminal.DigQRNodeId != null)
                {
                    var _ParentTerminal = TerminalDBHelper.GetTerminal(_Terminal.DigQRNodeId.GetValueOrDefault());
                    if (_ParentTerminal != null)
                    {
                        isTahweel = _ParentTerminal.Status == (int)Enumerations.RecordStatus.Active && _Terminal.Status == (int)Enumerations.RecordStatus.Active && _Terminal.IsTahweel && BankConfiguration.IsDigQR && BankConfiguration.DigQR_IsTahweel && _ParentTerminal.IsTahweel && !_ParentTerminal.SuspendTahweel;
                        ismVisa = _ParentTerminal.Status == (int)Enumerations.RecordStatus.Active && _Terminal.Status == (int)Enumerations.RecordStatus.Active && _Terminal.IsMVisa && BankConfiguration.IsDigQR && BankConfiguration.DigQR_IsmVisa && _ParentTerminal.IsMVisa && !_ParentTerminal.SuspendmVisa;

                    }
                }
            }
            else
            {
                // For all other types, an inactive terminal does not throw; it only makes both
                // flags false. For example, an active terminal with IsTahweel set and
                // SuspendTahweel clear, on a bank with IsDigQR and DigQR_IsTahweel, gives
                // isTahweel true.
                isTahweel = _Terminal.Status == (int)Enumerations.RecordStatus.Active && BankConfiguration.IsDigQR && BankConfiguration.DigQR_IsTahweel && _Terminal.IsTahweel && !_Terminal.SuspendTahweel;
                ismVisa = _Terminal.Status == (int)Enumerations.RecordStatus.Active && BankConfiguration.IsDigQR && BankConfiguration.DigQR_IsmVisa && _Terminal.IsMVisa && !_Terminal.SuspendmVisa;
            }

            ResendOrderNotificationExReq resendOrderNotificationExReq = new ResendOrderNotificationExReq()
            {
                MerchantId = requestParameter.MerchantId,
                NotificationId = requestParameter.NotificationId,
                Message = requestParameter.Message,
                NotificationValue = requestParameter.NotificationValue,
                TerminalId = requestParameter.TerminalId,
                OrderKey = requestParameter.OrderKey,
                isTahweel = isTahweel,
                ismVisa = ismVisa,
                MerchantName = MerchantName,
                BankURL = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BankURL, Merchant.BankId),
                MerchantPayLinkUrl = Merchant.MerchantPayLinkUrl
            };

            ResendOrderNotificationRes ResendOrderNotificationRes = InvoiceCloudCommunicator.Instance.SendRequest<ResendOrderNotificationRes>(resendOrderNotificationExReq, InvoiceCloudCommunicatorServices.ResendNotification);

            // A null reply is treated as a connection failure and raised as a system exception.
            if (ResendOrderNotificationRes == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            // Any non-success reply becomes a business exception whose message joins Errors with
            // commas. For example, ["A","B"] gives "A,B", and a null list gives an empty message.
            if (ResendOrderNotificationRes.Success != Framework.Definitions.SuccessEnum.Success)
                throw new SOLRANEXBusinessException(string.Join(",", ResendOrderNotificationRes.Errors ?? new List<string>()));
        }

        #endregion
    }

    #endregion
}
