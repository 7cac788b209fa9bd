/*
 * Handles pay-link orders through four operations, each one a subclass of YallaBillOperationBase.
 * Each one rejects bad input in ValidateRequest and does its work in Execute, both hooks that the
 * base class calls. Creating an order checks that the merchant, terminal and bank configuration
 * exist and belong together. It then picks a payment method from the channels that are enabled and
 * adds email and SMS sender settings. Next it signs the request with an hmac and sends it to
 * InvoiceCloudCommunicator. The other three operations save a document record for an order in the
 * database, search a merchant's orders, and list the payments of one order, mapping the remote
 * results into the response.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.YallaBillManagement.Invoice
{
    /// <summary>
    /// Creates a pay-link order on the invoice cloud and returns the order id, URL and the maximum
    /// number of payments the remote side accepted.
    /// </summary>
    public class SavePayLinkOrder<T, R> : YallaBillOperationBase<T, R>
            where T : SavePayLinkOrderReq, new()
            where R : SavePayLinkOrderRes, new()
    {
        #region override methods

        /// <summary>
        /// Returns true for the two save operations; the two search operations do not override
        /// this, so they keep the base-class value.
        /// </summary>
        protected override bool CheckSystemMode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Checks only for zero values, so any non-zero MerchantId, NodeId or Amount passes here;
        /// whether the merchant and terminal exist is checked later in Execute.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
            if (requestParameter.MerchantId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }
            if (requestParameter.NodeId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }
            if (requestParameter.Amount == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderAmount);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Lookups run in order merchant, terminal, link, bank configuration, and the first one
            // missing throws, so a request with an unknown merchant never reaches the terminal
            // lookup.
            Merchant merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId, false);
            if (merchant == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }
            Terminal terminal = TerminalDBHelper.GetTerminal(requestParameter.NodeId);
            if (terminal == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }

            // A terminal that exists but is not linked to this merchant's MerchantRefId fails with
            // the same terminal-id error as a missing terminal.
            if (TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId, merchant.MerchantRefId) == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }
            // A merchant with no BankId is looked up as bank 0 through GetValueOrDefault; if the
            // cache has no entry, the order is refused.
            BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
            if (bankConfiguration == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);
            }

            // These three flags decide PaymentMethod below and are also sent to the invoice cloud
            // as IsTahweel, IsmVisa and IsCard.
            bool isDigQRTahweel = false, isDigQRmVisa = false, isECommerceCard = false;

            // Terminals of type 103 must be active (Status 0) or the request throws at once. Their
            // DigQR flags come from the terminal named by DigQRNodeId: both terminals must be
            // active and enabled for the channel, and suspension is read from the linked terminal
            // only.
            if (terminal.TerminalTypeId == 103)
            {
                if(terminal.Status != 0)
                {
                    throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.TerminalIsInactive);
                }

                // When DigQRNodeId is null or points to no terminal, both DigQR flags stay false,
                // so only ECommerce or the disabled-channels error can follow.
                if (terminal.DigQRNodeId != null)
                {
                    Terminal digqrTerminal = TerminalDBHelper.GetTerminal(terminal.DigQRNodeId.GetValueOrDefault());
                    if (digqrTerminal != null)
                    {
                        isDigQRTahweel = digqrTerminal.Status == 0 && terminal.Status == 0 && terminal.IsTahweel && bankConfiguration.IsDigQR && bankConfiguration.DigQR_IsTahweel && digqrTerminal.IsTahweel && !digqrTerminal.SuspendTahweel;
                        isDigQRmVisa = digqrTerminal.Status == 0 && terminal.Status == 0 && terminal.IsMVisa && bankConfiguration.IsDigQR && bankConfiguration.DigQR_IsmVisa && digqrTerminal.IsMVisa && !digqrTerminal.SuspendmVisa;
                    }
                    
                }
            }
            else
            {
                // Other terminal types do not throw when inactive; Status other than 0 makes both
                // flags false here and the card flag false below, which ends in
                // PaymentChannelsDisabled.
                isDigQRTahweel = terminal.Status == 0 && bankConfiguration.IsDigQR && bankConfiguration.DigQR_IsTahweel && terminal.IsTahweel && !terminal.SuspendTahweel;
                isDigQRmVisa = terminal.Status == 0 && bankConfiguration.IsDigQR && bankConfiguration.DigQR_IsmVisa && terminal.IsMVisa && !terminal.SuspendmVisa;
            }

            // ICS and NPS ECommerce
            isECommerceCard = terminal.Status == 0 && bankConfiguration.IsEcommerce && (bankConfiguration.IsEcommerce_ICS || bankConfiguration.IsEcommerce_NPS) && terminal.IsCard;
   
            // Example: Tahweel true, mVisa false, card true gives Blend; Tahweel true, card false
            // gives DIGQR; only card true gives ECommerce; all three false throws. The three
            // branches and the throw cover every combination, so PaymentMethod is always set when
            // execution continues.
            if ((isDigQRTahweel || isDigQRmVisa) && isECommerceCard)
            {
                requestParameter.PaymentMethod = (int)PaymentMethodEnum.Blend;
            }
            else if ((isDigQRTahweel || isDigQRmVisa) && !isECommerceCard)
            {
                requestParameter.PaymentMethod = (int)PaymentMethodEnum.DIGQR;
            }
            else if (isECommerceCard && !isDigQRTahweel && !isDigQRmVisa)
            {
                requestParameter.PaymentMethod = (int)PaymentMethodEnum.ECommerce;
            }
            else
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.PaymentChannelsDisabled);
            }

            #region add external request parameters and send request

            // get email senderaddress from configuration
            requestParameter.EmailSenderAddress = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MailFrom, merchant.BankId);

            // get SMS senderName
            string activeSMSApi = ActiveSMSApi(merchant.BankId);
            // The sender name is replaced only when the active SMS API equals Upg, ignoring case,
            // and UpgSetSenderNameByBank converts to true. A null setting converts to false, a
            // non-boolean string makes Convert.ToBoolean throw, and an empty bank-level name keeps
            // whatever SMSSenderName the request carried.
            if (!string.IsNullOrWhiteSpace(activeSMSApi))
            {
                if (SMSAPIType.Upg.ToString().Equals(activeSMSApi, StringComparison.InvariantCultureIgnoreCase) && Convert.ToBoolean(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSetSenderNameByBank)))
                {
                    string upgSmsSenderName = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSmsSenderName, merchant.BankId);
                    if (!string.IsNullOrEmpty(upgSmsSenderName))
                    {
                        requestParameter.SMSSenderName = upgSmsSenderName;
                    }
                }
            }

            // TerminalId is the terminal record's TerminalId, not the NodeId the caller sent, and
            // IsCubeRequest is always true for requests built here.
            InitiateOrderExternalReq initiateOrderExternalReq = new InitiateOrderExternalReq()
            {
                Amount = requestParameter.Amount,
                BillerRefNumber = requestParameter.BillerRefNumber,
                CallBackURL = requestParameter.CallBackUrl,
                Currency = requestParameter.Currency,
                ExpiryDateTime = requestParameter.ExpiryDateTime,
                InsertionDateTime = requestParameter.InsertionDateTime,
                MerchantId = requestParameter.MerchantId,
                NotificationMethod = requestParameter.NotificationMethod,
                NotificationValue = requestParameter.NotificationValue,
                PayerName = requestParameter.PayerName,
                TerminalId = terminal.TerminalId,
                PaymentMethod = requestParameter.PaymentMethod,
                MerchantName = merchant.MerchantName,
                TerminalPublicKey = terminal.WT_PublicKey,
                IsCubeRequest = true,
                MaxNumberOfPayment = requestParameter.MaxNumberOfPayment,
                SMSSenderName = requestParameter.SMSSenderName,
                EmailSenderAddress = requestParameter.EmailSenderAddress,
                IsTahweel = isDigQRTahweel,
                IsmVisa = isDigQRmVisa,
                IsCard = isECommerceCard,
                Notes = requestParameter.Notes,
                Description = requestParameter.Description
            };

            // Signing has to happen before sending, because it sets TxnDateTime and hmac on the
            // object that is sent.
            initiateOrderExternalReq = AddSecureToRequest(initiateOrderExternalReq);
            // A failed remote call is rethrown as a business exception carrying the remote
            // message, so the response fields below are set only on success.
            var initiateOrderExternalRes = InvoiceCloudCommunicator.Instance.SendRequest<InitiateOrderExternalRes>(initiateOrderExternalReq, InvoiceCloudCommunicatorServices.InitiateOrderExternal);
            if (!initiateOrderExternalRes.Success)
            {
                throw new SOLRANEXBusinessException(initiateOrderExternalRes.Message);
            }

            // get response values and add to 'responseParameter'
            responseParameter.OrderId = initiateOrderExternalRes.OrderId;
            responseParameter.OrderUrl = initiateOrderExternalRes.OrderURL;
            responseParameter.MaxNumberOfPayment = initiateOrderExternalRes.MaxNumberOfPayment;

            #endregion
        }

        #endregion

        #region private methods

        /// <summary>
        /// Stamps TxnDateTime with the local time as twelve digits, two-digit year through seconds.
        /// It then hashes that value, the TerminalId and the MerchantId with the shared
        /// INVSecretKey into hmac. MerchantId is formatted with "0" so it has no separators or
        /// decimals. The same object is modified and returned.
        /// </summary>
        private InitiateOrderExternalReq AddSecureToRequest(InitiateOrderExternalReq requestObj)
        {
            /**************************
             * Create 'hmac' attributes
             * ************************/
            string requestSecureKey = InvoiceCloudCommunicatorConstants.INVSecretKey;
            requestObj.TxnDateTime = DateTime.Now.ToString("yyMMddHHmmss");
            Dictionary<string, string> secureFieldsDict = new Dictionary<string, string>()
                {
                    {InvoiceCloudCommunicatorConstants.TxnDateTime, requestObj.TxnDateTime},
                    {InvoiceCloudCommunicatorConstants.TerminalId,requestObj.TerminalId.ToString()},
                    {InvoiceCloudCommunicatorConstants.MerchantId,requestObj.MerchantId.ToString("0")},
                };
            requestObj.hmac = InvoiceCloudCommunicator.Instance.GenerateRequestSecureHash(secureFieldsDict, requestSecureKey);

            return requestObj;
        }

        /// <summary>
        /// Uses the system-wide ActiveSMSApi setting when the merchant has no bank, otherwise the
        /// setting for that bank.
        /// </summary>
        private string ActiveSMSApi(long? bankId)
        {
            return bankId == null ? SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi) : SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi, bankId);
        }

        #endregion
    }

    /// <summary>
    /// Closed form of the document operation, bound to the base request and response types.
    /// </summary>
    public  class SavePayLinkOrderDocument: SavePayLinkOrderDocument<SavePayLinkOrderDocumentReq, SavePayLinkOrderDocumentRes>
    {
    }

    /// <summary>
    /// Records a document file against an existing order id in the local database; no call is made
    /// to the invoice cloud.
    /// </summary>
    public class SavePayLinkOrderDocument<T, R> : YallaBillOperationBase<T, R>
            where T : SavePayLinkOrderDocumentReq, new()
            where R : SavePayLinkOrderDocumentRes, new()
    {
        #region override methods

        protected override bool CheckSystemMode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A whitespace-only file name or path is not empty, so it passes; only null or empty
        /// values are rejected.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
            if (requestParameter.OrderId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidConfirmPaymentOrderId);
            }
            if (string.IsNullOrEmpty(requestParameter.DocumentFileName) || string.IsNullOrEmpty(requestParameter.DocumentFilePath))
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Writes one OrderDocuments row and leaves the response untouched. Whether OrderId
            // refers to a real order is not checked here.
            OrderDocumentDBHelper.SaveDocument(new OrderDocuments()
            {
                DocumentFileName = requestParameter.DocumentFileName,
                DocumentFilePath = requestParameter.DocumentFilePath,
                OrderId = requestParameter.OrderId,
                FileDescription = requestParameter.FileDescription
            });
        }

        #endregion
    }

    /// <summary>
    /// Closed form of the order search, bound to the base request and response types.
    /// </summary>
    public class SearchPayLinkOrder : SearchPayLinkOrder<SearchPayLinkOrderReq, SearchPayLinkOrderRes>{ }
    public class SearchPayLinkOrder<T, R> : YallaBillOperationBase<T, R>
            where T : SearchPayLinkOrderReq, new()
            where R : SearchPayLinkOrderRes, new()
    {
        #region override methods

        /// <summary>
        /// Only MerchantId is required; terminal, date, status, paging and sort filters are
        /// forwarded as given, including empty values.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
            if (requestParameter.MerchantId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The merchant must exist locally, and the MerchantId sent onward is taken from the
            // stored merchant record.
            Merchant merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId, false);
            if (merchant == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }

            #region add external request parameters and send request

            OrdersSearchExReq ordersSearchExReq = new OrdersSearchExReq()
            {
                MerchantId = merchant.MerchantId,
                TerminalId = requestParameter.TerminalId,
                InsertionDateFrom = requestParameter.InsertionDateTimeFrom,
                InsertionDateTo = requestParameter.InsertionDateTimeTo,
                PaymentStatus = requestParameter.PaymentStatus,
                PageSize = requestParameter.PageSize,
                CurrentPage = requestParameter.CurrentPage,
                SortCol = requestParameter.SortCol,
                SortDir = requestParameter.SortDir,
                MerchantReference = requestParameter.MerchantReference,
            };
            // A failed search is rethrown as a business exception with the remote message before
            // any result is mapped.
            var ordersSearchExRes = InvoiceCloudCommunicator.Instance.SendRequest<OrdersSearchExRes>(ordersSearchExReq, InvoiceCloudCommunicatorServices.OrdersSearchEx);
            if (!ordersSearchExRes.Success)
            {
                throw new SOLRANEXBusinessException(ordersSearchExRes.Message);
            }

            // get response values and add to 'responseParameter'
            responseParameter.PaymentOrderSearchList = ordersSearchExRes.OrdersList.ConvertAll(x => new PaymentOrderSearchModel()
            {
                Id = x.Id,
                Amount = x.Amount,
                BillerRefNumber = x.BillerRefNumber,
                DateTimeFirstlyOpened = x.DateTimeFirstlyOpened,
                InsertionDateTime = x.InsertionDateTime,
                OrderKey = x.OrderKey,
                OrderStatus = x.OrderStatus,
                OrderStatusId = x.OrderStatusId,
                FormatedAmount = x.FormatedAmount,
                PayerName = x.PayerName,
                PaymentMethod = x.PaymentMethod,
                TerminalId = x.TerminalId,
                MaxNumberOfPayment = x.MaxNumberOfPayment,
                NumberOfPayment = x.NumberOfPayment,
            });
            // Success is set only after every order has been mapped, and TotalCount is copied from
            // the remote response rather than counted from the page of results.
            responseParameter.Success = SuccessEnum.Success;
            responseParameter.TotalCount = ordersSearchExRes.TotalCount;

            #endregion
        }

        #endregion
    }
    
    /// <summary>
    /// Closed form of the order-payments search, bound to the base request and response types.
    /// </summary>
    public class SearchPayLinkOrderPayment : SearchPayLinkOrderPayment<SearchPayLinkOrderPaymentReq,  SearchPayLinkOrderPaymentRes> { }
    public class SearchPayLinkOrderPayment<T, R> : YallaBillOperationBase<T, R>
            where T : SearchPayLinkOrderPaymentReq, new()
            where R : SearchPayLinkOrderPaymentRes, new()
    {
        #region override methods

        /// <summary>
        /// Both MerchantId and the order Id must be non-zero; unlike the order search, the merchant
        /// is not looked up locally before the remote call.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }
            if (requestParameter.MerchantId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }

            if (requestParameter.Id == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidFetchOrderDetailsPoid);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            #region add external request parameters and send request

            OrderPaymentsSearchExReq orderPaymentsSearchExReq = new OrderPaymentsSearchExReq()
            {
                Id = requestParameter.Id,
                MerchantId = requestParameter.MerchantId
            };
            // A failed lookup is rethrown as a business exception with the remote message.
            var orderPaymentsSearchExRes = InvoiceCloudCommunicator.Instance.SendRequest<OrderPaymentsSearchExRes>(orderPaymentsSearchExReq, InvoiceCloudCommunicatorServices.OrderPaymentsSearchEx);
            if (!orderPaymentsSearchExRes.Success)
            {
                throw new SOLRANEXBusinessException(orderPaymentsSearchExRes.Message);
            }

            // get response values and add to 'responseParameter'
            responseParameter.PaymentOrderTransactionSearchList = orderPaymentsSearchExRes.OrderPaymentsList;
            // TotalCount starts at 0, so a null or empty payment list leaves it at 0 with Success
            // still set.
            responseParameter.TotalCount = 0;

            if (orderPaymentsSearchExRes.OrderPaymentsList != null && orderPaymentsSearchExRes.OrderPaymentsList.Any())
            {
                // The response list is the same list object the remote response returned, so this
                // loop updates those items in place.
                foreach (var item in responseParameter.PaymentOrderTransactionSearchList)
                {
                    // Currency is matched against the cached CurrencyList by CurrencyId. For
                    // example, a description "USD" and Amount 150 give FormattedAmount "USD 150".
                    Currency tranCurrency = CacheManager.Instance.CurrencyList.Where(x => x.Id == item.CurrencyId).FirstOrDefault();

                    // Items with no CurrencyId, an unknown currency or a blank description keep
                    // the FormattedAmount they arrived with.
                    if (item.CurrencyId != null && tranCurrency != null && !string.IsNullOrWhiteSpace(tranCurrency.Describtion))
                    {
                        item.FormattedAmount = string.Format("{0} {1}", tranCurrency.Describtion, item.Amount);
                    }
                }
                // TotalCount here is the number of payments returned, since this search has no
                // paging.
                responseParameter.TotalCount = orderPaymentsSearchExRes.OrderPaymentsList.Count;
            }

            responseParameter.Success = SuccessEnum.Success;

            #endregion
        }

        #endregion
    }

}
