/*
 * Declares the web-HTTP contract the Cube service implements. Every operation is a POST whose
 * single request object is the whole JSON body and whose result is the whole JSON reply, with no
 * wrapper element. No UriTemplate is given, so each operation is reached at a relative path equal
 * to its method name, and renaming a method changes the URL terminals must call. Execute, Login,
 * KeepAlive and UpdateSignature each have a Secure form that takes and returns a string.
 */
using Common.Message.BEEMessages;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.CubeMessages.PayLink;
using Common.Message.CubeMessages.PWMS;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces
{
    /// <summary>
    /// The terminals' Cube service (CubeService): the POS and mobile terminals' sales, sign-in, transactions, configuration,
    /// pay-link orders and invoices of the invoice cloud, the BEE biller's services and wallet transfers. The Secure* forms
    /// take and answer the request and answer serialized and encrypted (SOLRANEX.Utilities.Serlizer) as a JSON string
    /// </summary>
    [ServiceContract]
    public interface IPBLCube
    {
        /// <summary>
        /// The bare body style allows at most one body parameter, so adding a second parameter to
        /// this or any operation fails at service start-up unless the style becomes Wrapped. Its
        /// message types are the same ones IPayLink.ExecuteCardAuthorization uses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ExecuteTransactionRes Execute(ExecuteTransactionReq posModel);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SignatureResponseModel UpdateSignature(TransactionSignature sig);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TerminalLoginResponse Login(TerminalLoginModel loginModel);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        KeepAliveResponse KeepAlive(KeepAliveRequest keepAlive);

        /// <summary>
        /// Has no Secure counterpart, so this operation exchanges transaction lists only as plain
        /// JSON objects.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TransactionFilterRes FetchTransactions(TransactionFilterReq transactionFilterReq);

        /// <summary>
        /// Because the parameter is a string and the body is bare, the request body must be one
        /// quoted JSON string, not an object. The reply is likewise a JSON string literal that the
        /// terminal must unquote before using its content.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        string SecureKeepAlive(string keepAlive);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        string SecureLogin(string loginModel);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        string SecureUpdateSignature(string sig);

        /// <summary>
        /// The string parameter's name plays no part in the request, since a bare body carries only
        /// the value.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        string SecureExecute(string posModel);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayMobRes ExecutePM(PayMobReq request);

        /// <summary>
        /// Like every operation here it is a POST, so the ConfigFileConverterReq travels in the
        /// request body rather than in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ConfigFileConverterRes ConvertConfigFileToJson(ConfigFileConverterReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBillerServicesRes FetchBillerServices(FetchBillerServicesReq request);

        /// <summary>
        /// CheckFees, StartOTPTransfer and ConfirmOTPTransfer are separate calls with their own
        /// message types. This contract holds no state between them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckFeesRes CheckFees(CheckFeesReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StartOTPTransferRes StartOTPTransfer(StartOTPTransferReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ConfirmOTPTransferRes ConfirmOTPTransfer(ConfirmOTPTransferReq request);

        /// <summary>
        /// Uses the same GenerateQRReq and GenerateQRRes types as IPayLink.GenerateQR, so a change
        /// to either type alters the JSON of both services.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GenerateQRRes GenerateQR(GenerateQRReq posModel);

        /// <summary>
        /// Shares CheckTxnStatusReq and CheckTxnStatusRes with IPayLink.CheckTxnStatus, so the two
        /// services accept the same JSON shape for this call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckTxnStatusRes CheckTxnStatus(CheckTxnStatusReq posModel);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckBatchStatusRes CheckBatchStatus(CheckBatchStatusReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchInvoiceRes FetchInvoice(FetchInvoiceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        NotifyInvoiceRes NotifyInvoice(NotifyInvoiceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetLastOrderRes GetLastOrder(GetLastOrderReq request);

        /// <summary>
        /// CancelPaymentOrder and ChangePaymentOrderStatus take and return the same types. Both
        /// accept the same JSON shape, and only the path posted to selects the operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CancelPaymentOrderRes CancelPaymentOrder(CancelPaymentOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CancelPaymentOrderRes ChangePaymentOrderStatus(CancelPaymentOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        OrderStatusInqRes OrderStatusInq(OrderStatusInqReq request);

        /// <summary>
        /// Reached at the path UpdateServicesList, though its messages are the BEEServicesList
        /// types; clients address the method name, not the message name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        BEEServicesListRes UpdateServicesList(BEEServicesListReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        InvoicePaymentsSearchRes InvoicePaymentsSearch(InvoicePaymentsSearchReq request);

        /// <summary>
        /// The path is GetOrder, the method name, even though its message types are named
        /// GetOrderDetails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetOrderDetailsRes GetOrder(GetOrderDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        NotifyOrderPaymentRes NotifyOrderPayment(NotifyOrderPaymentReq request);

        /// <summary>
        /// This and the next two operations use the same message types as the like-named operations
        /// of IPayLink, so each type's shape is shared by both services.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetMerchantInvoiceBalanceRes GetMerchantInvoiceBalance(GetMerchantInvoiceBalanceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetLastInvoiceTransactionRes GetLastInvoiceTransaction(GetLastInvoiceTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchInvoiceTransactionsRes SearchInvoiceTransactions(SearchInvoiceTransactionsReq request);

        /// <summary>
        /// IPayLink has no operation of this name, so only terminals reach GetLastInvoiceReq and
        /// GetLastInvoiceRes through this path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetLastInvoiceRes GetLastInvoice(GetLastInvoiceReq request);
    }
}
