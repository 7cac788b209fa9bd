/*
 * Exposes the IMerchant contract through the YallaBill base, covering merchant records, documents,
 * a dashboard, and pay-link orders with their payments and reminders. Each method builds a new
 * operation of its chosen type via ExecuteOperation and returns its response unchanged, so the
 * class keeps no state between calls and adds no validation.
 */
using Framework.Interfaces;
using SOLRANEX.YallaBillManagement;
using SOLRANEX.YallaBillManagement.Invoice;
using Common.Message.YallaBillMessages;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using SOLRANEX.Services.Interfaces.YallaBill;
using System.ServiceModel;

namespace SOLRANEX.Services.YallaBill
{
    public class MerchantService : YallaBillServiceBase, IMerchant
    {
        /// <summary>
        /// SaveMerchant sits outside the region below but follows the same pattern and runs a
        /// SaveMerchant operation.
        /// </summary>
        public SaveMerchantRes SaveMerchant(SaveMerchantReq request)
        {
            return ExecuteOperation<SaveMerchant, SaveMerchantReq, SaveMerchantRes>(request);
        }

        #region IMerchant Members        
               
        /// <summary>
        /// The two order-details calls use Request/Response message types and operation classes
        /// whose names end in Service, yet they must still meet the YallaBillRequestBase and
        /// YallaBillResponseBase constraints of the base method.
        /// </summary>
        public FetchOrderDetailsResponse FetchOrderDetails(FetchOrderDetailsRequest request)
        {
            return ExecuteOperation<FetchOrderDetailsService, FetchOrderDetailsRequest, FetchOrderDetailsResponse>(request);
        }

        public GetOrderDetailsResponse GetOrderDetails(GetOrderDetailsRequest request)
        {
            return ExecuteOperation<GetOrderDetailsService, GetOrderDetailsRequest, GetOrderDetailsResponse>(request);
        }
        
        public SavePayLinkOrderDocumentRes SavePayLinkOrderDocument(SavePayLinkOrderDocumentReq request)
        {
            return ExecuteOperation<SavePayLinkOrderDocument, SavePayLinkOrderDocumentReq, SavePayLinkOrderDocumentRes>(request);
        }

        /// <summary>
        /// The method name differs from its operation: OrderPaymentTransaction runs
        /// SearchPayLinkOrderPayment with the search request and response types.
        /// </summary>
        public SearchPayLinkOrderPaymentRes OrderPaymentTransaction(SearchPayLinkOrderPaymentReq request)
        {
            return ExecuteOperation<SearchPayLinkOrderPayment, SearchPayLinkOrderPaymentReq, SearchPayLinkOrderPaymentRes>(request);
        }

        public SavePayLinkOrderRes SavePayLinkOrder(SavePayLinkOrderReq request)
        {
            return ExecuteOperation<SavePayLinkOrder, SavePayLinkOrderReq, SavePayLinkOrderRes>(request);
        }
        
        public SearchPayLinkOrderRes SearchPayLinkOrder(SearchPayLinkOrderReq request)
        {
            return ExecuteOperation<SearchPayLinkOrder, SearchPayLinkOrderReq, SearchPayLinkOrderRes>(request);
        }

        /// <summary>
        /// Fetch returns a merchant through FetchMerchant, while FetchAssignedTerminals below runs
        /// FetchAssignedMerchantTerminals, whose plural name differs from its message types.
        /// </summary>
        public FetchMerchantRes Fetch(FetchMerchantReq request)
        {
            return ExecuteOperation<FetchMerchant, FetchMerchantReq, FetchMerchantRes>(request);
        }

        public FetchAssignedMerchantTerminalRes FetchAssignedTerminals(FetchAssignedMerchantTerminalReq request)
        {
            return ExecuteOperation<FetchAssignedMerchantTerminals, FetchAssignedMerchantTerminalReq, FetchAssignedMerchantTerminalRes>(request);
        }

        public SaveMerchantDocumentRes SaveMerchantDocument(SaveMerchantDocumentReq request)
        {
            return ExecuteOperation<SaveMerchantDocument, SaveMerchantDocumentReq, SaveMerchantDocumentRes>(request);
        }

        public FetchMerchantDashboardRes FetchMerchantDashboard(FetchMerchantDashboardReq request)
        {
            return ExecuteOperation<FetchMerchantDashboard, FetchMerchantDashboardReq, FetchMerchantDashboardRes>(request);
        }

        /// <summary>
        /// No order state is checked here before the CancelPaymentOrder operation runs.
        /// </summary>
        public CancelPaymentOrderRes CancelPaymentOrder(CancelPaymentOrderReq request)
        {
            return ExecuteOperation<CancelPaymentOrder, CancelPaymentOrderReq, CancelPaymentOrderRes>(request);
        }

        public SendOrderReminderRes SendOrderReminder(SendOrderReminderReq request)
        {
            // SendOrderReminder likewise receives the request exactly as it arrived.
            return ExecuteOperation<SendOrderReminder, SendOrderReminderReq, SendOrderReminderRes>(request);
        }
        #endregion
    }
}
