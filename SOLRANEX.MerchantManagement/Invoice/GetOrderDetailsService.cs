/*
 * Fetches one payment order's details from the invoice cloud service for a merchant's terminal and
 * reshapes them into the local response. ValidateRequest rejects a null request or zero merchant
 * or terminal ids before Execute runs. Execute loads the merchant, the terminal, the link between
 * them and the bank configuration from local stores. It then asks the remote service for the
 * order, checks that the order belongs to the same merchant and terminal, and copies its fields
 * into the response together with a currency name, a lightbox link and any stored document.
 */
#region using directives
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Core;
using Common.Constants;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Framework.Manager;
using Common.Exceptions;
using SOLRANEX.DBHelper;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Constants.Resources;
#endregion

namespace SOLRANEX.MerchantManagement.Invoice
{
    #region GetOrderDetailsService

    public class GetOrderDetailsService : GetOrderDetailsService<GetOrderDetailsRequest, GetOrderDetailsResponse>
    {
    }

    public class GetOrderDetailsService<T, R> : TransformOperationBase<T, R>
        where T : GetOrderDetailsRequest, new()
        where R : GetOrderDetailsResponse, new()
    {

        #region Methods
        /// <summary>
        /// Only the merchant and terminal ids are checked here; the order id in requestParameter.Id
        /// goes to the remote service as given.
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
            // Each local lookup below turns a missing record into a business exception, so the
            // remote call is made only for a known merchant, terminal, merchant-terminal link and
            // bank configuration.
            Merchant Merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);
            if (Merchant == null)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);

            Terminal _Terminal = TerminalDBHelper.GetTerminalByTerminalId(requestParameter.TerminalId);
            if (_Terminal == null)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);

            // The link is found by the terminal's node id and the merchant's reference id; a
            // missing link is reported with the same terminal error as a missing terminal.
            TerminalMerchant _TerminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(_Terminal.NodeId, Merchant.MerchantRefId);
            if (_TerminalMerchant == null)
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            // A merchant with no bank id is looked up with bank id 0, through GetValueOrDefault.
            BankConfiguration BankConfiguration = CacheManager.Instance.GetBankConfiguration(Merchant.BankId.GetValueOrDefault());

            if (BankConfiguration == null)
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);

            OrderDetailsInqExternalReq OrderDetailsInqReq = new OrderDetailsInqExternalReq()
            {
                POID = requestParameter.Id,
                IncludeExpired = true,
                IgnoreVisitLog = true
            };

            OrderDetailsInqExternalRes invoiceResponse = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(OrderDetailsInqReq, InvoiceCloudCommunicatorServices.FetchPaymentOrderDetails);

            // A null reply is raised as a connection error through a system exception, while a
            // reply with Success false carries the remote message into a business exception.
            if (invoiceResponse == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            if (!invoiceResponse.Success)
                throw new SOLRANEXBusinessException(invoiceResponse.Message);
            // The order must carry the same terminal and merchant ids as the request; otherwise
            // the caller gets a not-authorized exception even though the order exists.
            if (invoiceResponse.TerminalId != requestParameter.TerminalId || invoiceResponse.MerchantId != requestParameter.MerchantId)
                throw new SOLRANEXNotAuthorizedException("Unauthroized");

            // The display name of the order's currency comes from the cached currency list,
            // matched on the currency id in the reply.
            string _CurrencyName = CacheManager.Instance.CurrencyList.Find(x => x.Id == invoiceResponse.Currency).Describtion;

            responseParameter.OrderId = invoiceResponse.Id;
            responseParameter.CallBackUrl = invoiceResponse.CallBackURL;
            responseParameter.Currency = invoiceResponse.Currency;
            // MobileNumber and NotificationValue both receive the reply's NotificationValue.
            responseParameter.MobileNumber = invoiceResponse.NotificationValue;
            responseParameter.PayerAddress = invoiceResponse.PayerAddress;
            responseParameter.ExpiryDateTime = invoiceResponse.ExpiryDateTime;
            responseParameter.PreferredDate = invoiceResponse.PreferredDate;
            responseParameter.MaxNumberOfPayment = invoiceResponse.MaxNumberOfPayment;
            responseParameter.NumberOfPayment = invoiceResponse.NumberOfPayment;
            responseParameter.FirstlyOpened = invoiceResponse.OpenedOn;
            responseParameter.InsertionDate = invoiceResponse.InsertionDate;
            responseParameter.Amount = invoiceResponse.Amount;
            responseParameter.OrderStatus = invoiceResponse.OrderStatus;
            responseParameter.PayerName = invoiceResponse.PayerName;
            responseParameter.BillerRefNumber = invoiceResponse.BillerRefNumber;
            responseParameter.CurrencyName = _CurrencyName;
            responseParameter.NotificationId = invoiceResponse.NotificationMethod;
            responseParameter.NotificationValue = invoiceResponse.NotificationValue;
            responseParameter.MerchantRefId = _TerminalMerchant.MerchantRefId;
            responseParameter.BankId = BankConfiguration.BankId;
            responseParameter.Message = invoiceResponse.Description;
            if (invoiceResponse.LastSeen != null)
            {
                responseParameter.LastSeen = invoiceResponse.LastSeen;
            }
            else
            {
                responseParameter.LastSeen = invoiceResponse.LastSeen;
            }

            // The link built in the local environment carries only the order id. Elsewhere the
            // merchant and terminal ids are appended: for example, order 42, merchant 7 and
            // terminal 9 give the configured lightbox base followed by /?POID=42&MID=7&TID=9.
            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.LocalHost.ToString())
            {
                responseParameter.OrderUrl = string.Format("{0}/?POID={1}", SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LightboxURL), requestParameter.Id);
            }
            else
            {
                responseParameter.OrderUrl = string.Format("{0}/?POID={1}&MID={2}&TID={3}", SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LightboxURL), requestParameter.Id, requestParameter.MerchantId, requestParameter.TerminalId);
            }


            // Documents are looked up by the order id from the reply, which is where
            // SavePayLinkOrderDocument stores them; when none is found, the three document fields
            // are left untouched.
            OrderDocuments OrderDocument = OrderDocumentDBHelper.GetOrderDocuments(invoiceResponse.Id);
            if (OrderDocument != null)
            {
                responseParameter.DownloadFilePath = OrderDocument.DocumentFilePath;
                responseParameter.FileDescription = OrderDocument.FileDescription;
                responseParameter.DocumentFileName = OrderDocument.DocumentFileName;
            }

            // Success is set only after every step above has completed, so any exception leaves it
            // untouched by this method.
            responseParameter.Success = Framework.Definitions.SuccessEnum.TRUE;
        }



        #endregion
    }

    #endregion
}
