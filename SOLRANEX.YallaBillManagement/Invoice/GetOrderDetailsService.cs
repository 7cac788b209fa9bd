/*
 * Returns one payment order's details, a smaller variant of FetchOrderDetailsService.
 * ValidateRequest and the database and bank-configuration checks in Execute match that service.
 * The differences: the order is requested by POID rather than OrderId, fewer fields are copied,
 * OrderKey is not among them, and no merchant address or logo is added. The currency description,
 * the lightbox order link and the stored document are resolved the same way. A failed check or an
 * unsuccessful reply throws, and Success is then not set.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using Common.Constants.Resources;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using Framework.Manager;
using SOLRANEX.Utilities;

namespace SOLRANEX.YallaBillManagement.Invoice
{
    public class GetOrderDetailsService : GetOrderDetailsService<GetOrderDetailsRequest, GetOrderDetailsResponse>
    {
    }

    public class GetOrderDetailsService<T,R>: YallaBillOperationBase<T,R>
    where T : GetOrderDetailsRequest, new()
    where R : GetOrderDetailsResponse, new()
    {
        /// <summary>
        /// A null request, or a zero MerchantId or TerminalId, is rejected, each with its own error
        /// code.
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

            // Requires a link row between the terminal's node and the merchant's MerchantRefId, so
            // a valid terminal not tied to this merchant gets the terminal-id error.
            Common.DbPropertyLayer.TerminalMerchant terminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId, merchant.MerchantRefId);

            if (terminalMerchant == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }

            // A null BankId becomes 0 for the lookup, and the merchant passes only if a bank
            // configuration is cached under that key.
            if (CacheManager.Instance.GetBankConfiguration(merchant.BankId ?? 0) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);
            }
            
            // POID carries the request's Id here, whereas FetchOrderDetailsService sets OrderId.
            // IncludeExpired keeps expired orders retrievable.
            OrderDetailsInqExternalReq orderDetailsRequest = new OrderDetailsInqExternalReq()
            {
                POID = requestParameter.Id,
                IncludeExpired = true
            };

            // A null reply becomes a system connection error. A reply with Success false becomes a
            // business error carrying the service's own message.
            OrderDetailsInqExternalRes invoiceResponse = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(orderDetailsRequest, InvoiceCloudCommunicatorServices.FetchOrderDetails);

            if (invoiceResponse == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }

            if (!invoiceResponse.Success)
            {
                throw new SOLRANEXBusinessException(invoiceResponse.Message);
            }
            
            // Currency stays the numeric id, and CurrencyName is that id's Describtion from the
            // cached list.
            string CurrencyName = CacheManager.Instance.CurrencyList.Find(x=>x.Id == invoiceResponse.Currency).Describtion;
            responseParameter.OrderId = invoiceResponse.Id;
            responseParameter.CallBackUrl = invoiceResponse.CallBackURL;
            responseParameter.Currency =invoiceResponse.Currency; 
            // The same NotificationValue fills both MobileNumber and NotificationValue.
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
            responseParameter.CurrencyName = CurrencyName;
            responseParameter.NotificationId = invoiceResponse.NotificationMethod;
            responseParameter.NotificationValue = invoiceResponse.NotificationValue;
            responseParameter.Description = invoiceResponse.Description;
            responseParameter.Notes = invoiceResponse.Notes;

            // In the InvoicePayVAS environment the link holds only POID; elsewhere MID and TID
            // follow. For example, Id 12, MerchantId 3 and TerminalId 4 give the lightbox URL plus
            // /?POID=12&MID=3&TID=4.
            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.InvoicePayVAS.ToString())
            {
                responseParameter.OrderUrl = string.Format("{0}/?POID={1}", SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LightboxURL), requestParameter.Id);
            }
            else
            {
                responseParameter.OrderUrl = string.Format("{0}/?POID={1}&MID={2}&TID={3}", SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LightboxURL), requestParameter.Id, requestParameter.MerchantId, requestParameter.TerminalId);
            }
            
            // Looked up by the Id in the reply. The file fields are filled only when a document
            // record exists.
            Common.DbPropertyLayer.OrderDocuments orderDocuments = SOLRANEX.DBHelper.OrderDocumentDBHelper.GetOrderDocuments(invoiceResponse.Id);
            if (orderDocuments != null)
            {
                responseParameter.DownloadFilePath =  orderDocuments.DocumentFilePath;
                responseParameter.FileDescription =  orderDocuments.FileDescription;
                responseParameter.DocumentFileName =  orderDocuments.DocumentFileName;
            }
            // Reached only after every check and call above has passed.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
