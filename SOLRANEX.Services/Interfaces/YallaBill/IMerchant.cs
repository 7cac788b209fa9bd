/*
 * Declares the JSON-over-HTTP contract for merchant records, documents, dashboard data, assigned
 * terminals and pay link orders with their payments, cancellation and reminders. A WCF service
 * class implements IMerchant, and when it is exposed through a web HTTP endpoint, each POST whose
 * path ends in a method name reaches that method. The bare JSON body is read as the declared
 * request type, and the returned object is written back unwrapped. The interface holds no state.
 */
using Common.Message.YallaBillMessages;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.YallaBill
{
    [ServiceContract]
    public interface IMerchant
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveMerchantRes SaveMerchant(SaveMerchantReq request);

        /// <summary>
        /// FetchOrderDetails and GetOrderDetails use Request and Response suffixes instead of Req
        /// and Res, with types drawn from the two imported message namespaces. They remain separate
        /// operations with separate paths.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchOrderDetailsResponse FetchOrderDetails(FetchOrderDetailsRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetOrderDetailsResponse GetOrderDetails(GetOrderDetailsRequest request);

        /// <summary>
        /// SavePayLinkOrderDocument, like SaveMerchantDocument, declares no stream parameter, so
        /// document data must be carried inside the JSON request object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SavePayLinkOrderDocumentRes SavePayLinkOrderDocument(SavePayLinkOrderDocumentReq request);

        /// <summary>
        /// The path is OrderPaymentTransaction, while its messages are SearchPayLinkOrderPaymentReq
        /// and SearchPayLinkOrderPaymentRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchPayLinkOrderPaymentRes OrderPaymentTransaction(SearchPayLinkOrderPaymentReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SavePayLinkOrderRes SavePayLinkOrder(SavePayLinkOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchPayLinkOrderRes SearchPayLinkOrder(SearchPayLinkOrderReq request);

        /// <summary>
        /// Fetch shares its method name, and so its default path, with Fetch operations in the
        /// Transform contracts. Its route is told apart only by the address where IMerchant is
        /// hosted.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantRes Fetch(FetchMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAssignedMerchantTerminalRes FetchAssignedTerminals(FetchAssignedMerchantTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveMerchantDocumentRes SaveMerchantDocument(SaveMerchantDocumentReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantDashboardRes FetchMerchantDashboard(FetchMerchantDashboardReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CancelPaymentOrderRes CancelPaymentOrder(CancelPaymentOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendOrderReminderRes SendOrderReminder(SendOrderReminderReq request);
    }
}
