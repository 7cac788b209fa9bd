/*
 * Declares the pay-link web-HTTP contract. Each operation is a POST that takes at most one request
 * object as the whole JSON body and returns its response object as the whole JSON reply, with no
 * wrapper element. No UriTemplate is given, so an operation's path is its method name; a client
 * calls PayByCard, RefundTransaction or MoMoPayRegister by that exact name. Several message types
 * are shared with IPBLCube or between operations here, so changing such a type changes the JSON of
 * every operation that names it.
 */
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Common.Message.MoMoPayManagement;
using Common.Message.MTNRefund;
using Common.Message.FinancialTransactions;
using Common.Message.FinancialTransactions.Operation;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.PayLink
{
    /// <summary>
    /// The pay-link service (PayLinkService): the pay-link page's, the merchant app's and outside integrators' payments,
    /// orders, invoices, QR codes, the merchant app's account and transactions, and MoMo Pay accounts
    /// </summary>
    [ServiceContract]
    public interface IPayLink
    {
        /// <summary>
        /// Takes and returns the ExecuteTransactionReq and ExecuteTransactionRes used by
        /// IPBLCube.Execute, so this card authorization and the terminal sale accept the same JSON
        /// shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ExecuteTransactionRes ExecuteCardAuthorization(ExecuteTransactionReq request);

        /// <summary>
        /// PayByCard and Authorize share PayByCardReq and PayByCardRes, so the only difference a
        /// client makes between them is the path it posts to.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayByCardRes PayByCard(PayByCardReq request);

        /// <summary>
        /// PayByCash has its own PayByCashReq and PayByCashRes, so cash payments do not share the
        /// card JSON shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayByCashRes PayByCash(PayByCashReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayByCardRes Authorize(PayByCardReq request);

        /// <summary>
        /// FetchMerchantDetails here and GetMerchantDetails further down take different message
        /// types, FetchMerchantDetailsReq and MerchantDetailsReq, so the two paths are not
        /// interchangeable.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantDetailsRes FetchMerchantDetails(FetchMerchantDetailsReq request);

        /// <summary>
        /// Uses the same GenerateQRReq and GenerateQRRes as IPBLCube.GenerateQR, while
        /// GenerateQRWhatsApp below has its own pair.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GenerateQRRes GenerateQR(GenerateQRReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GenerateQRWhatsAppRes GenerateQRWhatsApp(GenerateQRWhatsAppReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckPaymentMethodRes CheckPaymentMethod(CheckPaymentMethodReq request);

        /// <summary>
        /// Shares CheckTxnStatusReq and CheckTxnStatusRes with IPBLCube.CheckTxnStatus.
        /// CheckBenefitTxnStatus next uses separate types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckTxnStatusRes CheckTxnStatus(CheckTxnStatusReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckBenefitTxnStatusRes CheckBenefitTxnStatus(CheckBenefitTxnStatusReq request);

        /// <summary>
        /// FetchOrderDetails and GetYallaOrderDetails both take OrderDetailsInqReq and return
        /// OrderDetailsInqRes, so one JSON shape serves both paths.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        OrderDetailsInqRes FetchOrderDetails(OrderDetailsInqReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        OrderDetailsInqRes GetYallaOrderDetails(OrderDetailsInqReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RequestToPayRes RequestToPay(RequestToPayReq request);

        /// <summary>
        /// SendMobilePayOTP and CheckMobilePayOTP are separate calls. The contract holds no state
        /// linking an OTP sent by one to the check made by the other.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendMobilePayOTPRes SendMobilePayOTP(SendMobilePayOTPReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckMobilePayOTPRes CheckMobilePayOTP(CheckMobilePayOTPReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ConfirmPaymentOrderRes ConfirmPaymentOrder(ConfirmPaymentOrderReq request);

        /// <summary>
        /// GetStaticQR and MTNQrGenerator below each have their own types, separate from
        /// GenerateQRReq.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetStaticQRRes GetStaticQR(GetStaticQRReq request);

        /// <summary>
        /// Takes LoginReq and LoginRes, separate from the terminal Login of IPBLCube, which takes
        /// TerminalLoginModel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LoginRes Login(LoginReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MtnQrGeneratorRes MTNQrGenerator(MtnQrGeneratorReq request);

        /// <summary>
        /// Parameter names here and below, such as buildTransactionChartReq, do not appear in the
        /// JSON, because a bare body carries only the object's own members. Renaming them leaves
        /// the wire format unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        BuildTransactionChartRes BuildTransactionChart(BuildTransactionChartReq buildTransactionChartReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FilterTransactionRes FilterTransactions(FilterTransactionReq filterTransactionReq);

        /// <summary>
        /// Any token UpdateTokenReq carries travels in the JSON body, not in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UpdateTokenRes UpdateToken(UpdateTokenReq updateTokenReq);

        /// <summary>
        /// Reached at the path RefundTransaction, although its messages are the
        /// ConfirmRefundTransferPayLink types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ConfirmRefundTransferPayLinkRes RefundTransaction(ConfirmRefundTransferPayLinkReq refundTransactionReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ISOQRParseRes ParseISOQR(ISOQRParseReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendM2MRes M2MTransaction(SendM2MReq request);

        /// <summary>
        /// GetNotificationList and ChangeNotificationSeen are separate calls. The contract keeps no
        /// record of which notifications a client has listed.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetNotificationListRes GetNotificationList(GetNotificationListReq getNotificationListReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        OpenSupportTicketRes OpenSupportTicket(OpenSupportTicketReq openSupportTicketReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        OpenSupportTicketLookupsRes OpenSupportTicketLookups(OpenSupportTicketLookupsReq openSupportTicketLookupsReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendReceiptToEmailRes SendReceiptToEmail(SendReceiptToEmailReq sendReceiptToEmailReq);

        /// <summary>
        /// ForceUpdatePassword and, further down, ForgotPassword carry their data only in the JSON
        /// body, since no UriTemplate maps any value into the path or query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ForceUpdatePasswordRes ForceUpdatePassword(ForceUpdatePasswordReq forceUpdatePasswordReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckOnlinePinRes CheckOnlinePin(CheckOnlinePinReq checkOnlinePinReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetAdditionalDataRes GetAdditionalData(GetAdditionalDataReq request);

        /// <summary>
        /// Its parameter is named checkOnlinePinReq but its type is ChangeNotificationSeenReq; only
        /// the type decides how the body is read.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ChangeNotificationSeenRes ChangeNotificationSeen(ChangeNotificationSeenReq checkOnlinePinReq);

        /// <summary>
        /// InitiateOrder, GetOrderStatus, CheckOpenOrders and CancelOrder each have their own
        /// message pair. The contract keeps no state between an initiated order and later calls.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        InitiateOrderRes InitiateOrder(InitiateOrderReq initiateOrderReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetOrderStatusRes GetOrderStatus(GetOrderStatusReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckOpenOrdersRes CheckOpenOrders(CheckOpenOrdersReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CancelOrderRes CancelOrder(CancelOrderReq request);

        /// <summary>
        /// Compose3DSTransaction, Process3DSTransaction and Fetch3DTransaction take separate
        /// message types, and Payment3DSResult further down takes none. The contract enforces no
        /// order between them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Compose3DSTransactionRes Compose3DSTransaction(Compose3DSTransactionReq request);

        /// <summary>
        /// Reads the body as PayLinkRequestBase, so only that type's own members are taken from the
        /// request JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayLinkResponseBase Logout(PayLinkRequestBase request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Process3DSTransactionRes Process3DSTransaction(Process3DSTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendSmsRes SendSms(SendSmsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendEmailRes SendEmail(SendEmailReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayOnDeliveryResponse PayOnDelivery(PayOnDeliveryRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CaptureRes Capture(CaptureReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ForgotPasswordRes ForgotPassword(ForgotPasswordReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        NewMerchantInquiryRes NewMerchantInquiry(NewMerchantInquiryReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckAppVersionRes CheckAppVersion(CheckAppVersionReq request);

        /// <summary>
        /// BillersInq, InvoiceInq and PayInvoice each take their own request type. The contract
        /// carries no state from an inquiry to the payment that follows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        BillersInqRes BillersInq(BillersInqReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        InvoiceInqRes InvoiceInq(InvoiceInqReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayInvoiceRes PayInvoice(PayInvoiceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchOrdersRes SearchOrders(SearchOrdersReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchOrderPaymentsRes SearchOrderPayments(SearchOrderPaymentsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllMerchantRes FetchAllMerchantData(FetchAllMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        VoidAuthTransactionRes VoidAuthTransaction(VoidAuthTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Fetch3DTransactionRes Fetch3DTransaction(Fetch3DTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetCountryListRes FetchCountryList(GetCountryListReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GenerateQuickCodeRes GenerateQuickCode(GenerateQuickCodeReq request);

        /// <summary>
        /// The parameter shares its name with its type, LBAnonymousSecureHashReq. The name plays no
        /// part in the JSON; only the type decides how the body is read.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LBAnonymousSecureHashRes AnonymousSecureHashOperations(LBAnonymousSecureHashReq LBAnonymousSecureHashReq);

        /// <summary>
        /// This is the only operation with no parameter, so a POST body, if sent, is not bound to
        /// any argument. The void result gives the caller an empty reply with no JSON object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        void Payment3DSResult();

        /// <summary>
        /// The path includes the Service suffix, TxnPushNotificationsService, as do the other
        /// operations whose method names end in Service.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TxnPushNotificationsRes TxnPushNotificationsService(TxnPushNotificationsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ResendOrderNotificationResponse ResendOrderNotification(ResendOrderNotificationRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveUserSurveyRes SaveUserSurvey(SaveUserSurveyReq request);

        /// <summary>
        /// This and the next two operations repeat the like-named IPBLCube operations with the same
        /// message types, so a change to a type affects both contracts.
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
        /// GetLocalInvoice has its own GetLocalInvoiceReq and GetLocalInvoiceRes, distinct from the
        /// types of IPBLCube.GetLastInvoice.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetLocalInvoiceRes GetLocalInvoice(GetLocalInvoiceReq request);

        /// <summary>
        /// Reached at GetYallaCode, though its message types are named OrderYallaCode; clients use
        /// the method name, not the type name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        OrderYallaCodeRespons GetYallaCode(OrderYallaCodeRequest request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayYallaCodeOrderRes PayYallaCodeOrder(PayYallaCodeOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetReceiptLinkRes GetReceiptLink(GetReceiptLinkReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        InitiateSamsungPayRes InitiateSamsungPay(InitiateSamsungPayReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegisterMerchantRes RegisterMerchant(RegisterMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegisterTerminalRes RegisterTerminal(RegisterTerminalReq request);

        /// <summary>
        /// CheckCardBalanceForPoint and GenerateOTPForPoint are separate calls with no state shared
        /// in the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckCardBalanceForPointRes CheckCardBalanceForPoint(CheckCardBalanceForPointReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GenerateOTPForPointRes GenerateOTPForPoint(GenerateOTPForPointReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GenerateMerchantCashOTPServiceRes GenerateMerchantCashOTP(GenerateMerchantCashOTPServiceReq request);

        /// <summary>
        /// Each of the five push-order operations from here has its own request and response pair,
        /// so each path accepts its own JSON shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PushPaymentOrderRes PushPaymentOrder(PushPaymentOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PushOrderDetailsRes PushOrderDetails(PushOrderDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LastPushOrderRes LastPushOrder(LastPushOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CancelPushOrderRes CancelPushOrder(CancelPushOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PushOrderStatusRes PushOrderStatus(PushOrderStatusReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ApplePayStartSessionRes ApplePayStartSession(ApplePayStartSessionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetCurrenciesRes GetCurrencies(GetCurrenciesReq request);

        /// <summary>
        /// PayByBenefit pairs by name with CheckBenefitTxnStatus above, yet each has its own
        /// message types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PayByBenefitRes PayByBenefit(PayByBenefitReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        BalanceInqRes GetBalanceInquiry(BalanceInqReq request);

        /// <summary>
        /// The MoMo Pay registration, password reset, login, token check and account calls each
        /// take their own message pair. No state links them within this contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MoMoPayRegisterRes MoMoPayRegister(MoMoPayRegisterReq request);

        /// <summary>
        /// Reached at MoMoPayAuthorizeForResetPassword but takes MoMoPayResetPasswordReq. The next
        /// operation, MoMoPayResetPassword, takes MoMoPayDoResetPasswordReq, so each path's name
        /// differs from its type's name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MoMoPayResetPasswordRes MoMoPayAuthorizeForResetPassword(MoMoPayResetPasswordReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MoMoPayDoResetPasswordRes MoMoPayResetPassword(MoMoPayDoResetPasswordReq request);

        /// <summary>
        /// Method names use differing capitalization, MOMOPayLogin here against MoMoPayRegister
        /// above, and each path is the method name as written.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AccountLoginRes MOMOPayLogin(AccountLoginReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckTokenRes MOMOPayCheckToken(CheckTokenReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AccountRegisterRes MoMoPayRegisterAccount(AccountRegisterReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MoMoPayGetMerchantInfoRes MoMoPayGetMerchantInfo(MoMoPayGetMerchantInfoReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MOMOPayCheckMerchantIsRegisterRes MOMOPayCheckMerchantIsRegister(MOMOPayCheckMerchantIsRegisterReq request);

        /// <summary>
        /// Reached at GetSessionForCustomerToken, with messages named GetSessionForCustomer;
        /// GetAllCardsForCustomerToken below follows the same naming.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetSessionForCustomerRes GetSessionForCustomerToken(GetSessionForCustomerReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetAllCardsForCustomerRes GetAllCardsForCustomerToken(GetAllCardsForCustomerReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MerchantDetailsRes GetMerchantDetails(MerchantDetailsReq request);

        /// <summary>
        /// Returns void, so the caller receives no response object for this callback.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        void MoMoPayCallBackURL(MoMoPayCallBackReq request);

        /// <summary>
        /// MomoPayTransferAfterDeliveryService and MomoPayCheckTransferStatus each have their own
        /// message pair. The contract ties no transfer started by one to the check made by the
        /// other.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MomoPayTransferAfterDeliveryServiceRes MomoPayTransferAfterDeliveryService(MomoPayTransferAfterDeliveryServiceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MomoPayCheckTransferStatusRes MomoPayCheckTransferStatus(MomoPayCheckTransferStatusReq request);

        /// <summary>
        /// Country states are at GetCountryStates while the country list itself is at
        /// FetchCountryList, with separate message types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetCountryStateRes GetCountryStates(GetCountryStateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetBankGroupsCategoryCodesRes GetBankGroupsCategoryCodesService(GetBankGroupsCategoryCodesReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MomoPayRefundTransferRes MomoPayRefundTransferService(MomoPayRefundTransferReq momoPayRefundTransferReq);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MTNRefundRes MTNRefundService(MTNRefundReq _MTNRefundReq);

        /// <summary>
        /// CalculateTotalsReq and CalculateTotalsRes here resolve through the imported
        /// FinancialTransactions namespaces. The same simple names also exist under the Merchant
        /// namespace, which is not imported and is named in full below.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CalculateTotalsRes FinancialTransactionsOperationService(CalculateTotalsReq _Request);

        /// <summary>
        /// CSVFileReq and CSVFileRes likewise resolve through the imported namespaces, distinct
        /// from the Merchant CSV types at the end of the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CSVFileRes FinancialTransactionsOperationCSVService(CSVFileReq _Request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RequestAndResponceRes FinancialTransactionsOperationGetRequestAndResponceService(RequestAndResponceReq _Request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetLegsRes FinancialTransactionsOperationGetLegsService(GetLegsReq _Request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SettleNowRes FinancialTransactionsOperationSettleNowService(SettleNowReq _Request);

        /// <summary>
        /// Written with full namespaces because Common.Message.FinancialTransactions.Merchant is
        /// not imported and its type names repeat those of the operation service above. Importing
        /// it would make the short names ambiguous.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.FinancialTransactions.Merchant.CalculateTotalsRes FinancialTransactionsMerchantService(Common.Message.FinancialTransactions.Merchant.CalculateTotalsReq _Request);

        /// <summary>
        /// Follows the same naming rule: the Merchant CSV request and reply stay fully named, and
        /// the path is FinancialTransactionsMerchantCSVService.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.FinancialTransactions.Merchant.CSVFileRes FinancialTransactionsMerchantCSVService(Common.Message.FinancialTransactions.Merchant.CSVFileReq _Request);
    }
}
