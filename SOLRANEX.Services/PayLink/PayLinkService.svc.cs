/*
 * Exposes the PayLink, MoMoPay, tokenization, order, invoice and financial-transaction operations
 * as public service methods, each a thin entry point with no logic of its own. Every method but
 * two passes its request object unchanged to the inherited generic ExecuteOperation and returns
 * what it produces. The first type argument picks the operation type to run, and the other two fix
 * the request and response message types. The class holds no fields, so calls share no state here
 * and need no particular order. MoMoPayCallBackURL calls MoMoPayCallBackManager directly instead,
 * and Payment3DSResult has an empty body.
 */
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Common.Message.MoMoPayManagement;
using Common.Message.MTNRefund;
using Common.Message.FinancialTransactions;
using Common.Message.FinancialTransactions.Operation;
using Framework.Core;
using SOLRANEX.PayLinkManagement;
using SOLRANEX.Services.Interfaces.PayLink;
using System.Linq;

namespace SOLRANEX.Services.PayLink
{
    /// <summary>
    /// ExecuteOperation is not declared in this class, so the unqualified calls bind to an
    /// inherited member from SOLRANEXServiceBase or its bases. Each public method here matches a
    /// member of IPayLink, so renaming or removing one also means changing that interface.
    /// </summary>
    public class PayLinkService : SOLRANEXServiceBase, IPayLink
    {

        /// <summary>
        /// The operation type is ExecuteTransaction, not a type with a Service suffix, and the
        /// message types are the generic ExecuteTransaction ones rather than card-specific ones, so
        /// the method name is the only part tied to card authorization.
        /// </summary>
        public ExecuteTransactionRes ExecuteCardAuthorization(ExecuteTransactionReq request)
        {
            return ExecuteOperation<ExecuteTransaction, ExecuteTransactionReq, ExecuteTransactionRes>(request);
        }
        public PayByCardRes PayByCard(PayByCardReq request)
        {
            return ExecuteOperation<PayByCardService, PayByCardReq, PayByCardRes>(request);
        }
        public PayByCashRes PayByCash(PayByCashReq request)
        {
            return ExecuteOperation<PayByCashService, PayByCashReq, PayByCashRes>(request);
        }
        /// <summary>
        /// Authorize uses the same operation type and the same request and response types as
        /// PayByCard, so the two entry points run identical work. Any difference between
        /// authorizing and paying must come from the request content. Changing the operation type
        /// on only one of them makes their behaviour diverge.
        /// </summary>
        public PayByCardRes Authorize(PayByCardReq request)
        {
            return ExecuteOperation<PayByCardService, PayByCardReq, PayByCardRes>(request);
        }
        public FetchMerchantDetailsRes FetchMerchantDetails(FetchMerchantDetailsReq request)
        {
            return ExecuteOperation<FetchMerchantDetailsService, FetchMerchantDetailsReq, FetchMerchantDetailsRes>(request);
        }
        public GenerateQRRes GenerateQR(GenerateQRReq request)
        {
            return ExecuteOperation<GenerateQRService, GenerateQRReq, GenerateQRRes>(request);
        }

        /// <summary>
        /// The type argument GenerateQRWhatsApp has the same name as this method. A name in a
        /// type-argument position is looked up only among types (nested types first, then
        /// namespaces), and this class nests none, so it resolves to the external operation type.
        /// </summary>
        public GenerateQRWhatsAppRes GenerateQRWhatsApp(GenerateQRWhatsAppReq request)
        {
            return ExecuteOperation<GenerateQRWhatsApp, GenerateQRWhatsAppReq, GenerateQRWhatsAppRes>(request);
        }
        
        public CheckPaymentMethodRes CheckPaymentMethod(CheckPaymentMethodReq request)
        {
            return ExecuteOperation<CheckPaymentMethodService, CheckPaymentMethodReq, CheckPaymentMethodRes>(request);
        }
        public CheckTxnStatusRes CheckTxnStatus(CheckTxnStatusReq request)
        {
            return ExecuteOperation<CheckTxnStatusService, CheckTxnStatusReq, CheckTxnStatusRes>(request);
        }

        public CheckBenefitTxnStatusRes CheckBenefitTxnStatus(CheckBenefitTxnStatusReq request)
        {
            return ExecuteOperation<CheckBenefitTxnStatusService, CheckBenefitTxnStatusReq, CheckBenefitTxnStatusRes>(request);
        }

        /// <summary>
        /// FetchOrderDetails and GetYallaOrderDetails take and return the same OrderDetailsInqReq
        /// and OrderDetailsInqRes types but run different operation types. A caller's choice of
        /// method, not the message shape, decides which lookup runs.
        /// </summary>
        public OrderDetailsInqRes FetchOrderDetails(OrderDetailsInqReq request)
        {
            return ExecuteOperation<FetchOrderDetailsService, OrderDetailsInqReq, OrderDetailsInqRes>(request);
        }

        public OrderDetailsInqRes GetYallaOrderDetails(OrderDetailsInqReq request)
        {
            return ExecuteOperation<GetYallaOrderDetailsService, OrderDetailsInqReq, OrderDetailsInqRes>(request);
        }

        public RequestToPayRes RequestToPay(RequestToPayReq request)
        {
            // The operation type is written with its full namespace, so the RequestToPayService
            // from Framework.PayLinkManagement is used whichever same-named types the using
            // directives bring in. Dropping the prefix could bind to a different type or make the
            // name ambiguous.
            return ExecuteOperation<Framework.PayLinkManagement.RequestToPayService, RequestToPayReq, RequestToPayRes>(request);
        }     

        public SendMobilePayOTPRes SendMobilePayOTP(SendMobilePayOTPReq request)
        {
            return ExecuteOperation<SendMobilePayOTPService, SendMobilePayOTPReq, SendMobilePayOTPRes>(request);
        }

        public CheckMobilePayOTPRes CheckMobilePayOTP(CheckMobilePayOTPReq request)
        {
            return ExecuteOperation<CheckMobilePayOTPService, CheckMobilePayOTPReq, CheckMobilePayOTPRes>(request);
        }

        public ConfirmPaymentOrderRes ConfirmPaymentOrder(ConfirmPaymentOrderReq request)
        {
            return ExecuteOperation<ConfirmPaymentOrderService, ConfirmPaymentOrderReq, ConfirmPaymentOrderRes>(request);
        }

        public GetStaticQRRes GetStaticQR(GetStaticQRReq request)
        {
            return ExecuteOperation<GetStaticQRService, GetStaticQRReq, GetStaticQRRes>(request);
        }
        
        public LoginRes Login(LoginReq request)
        {
            return ExecuteOperation<LoginService, LoginReq, LoginRes>(request);
        }
        
        public MtnQrGeneratorRes MTNQrGenerator(MtnQrGeneratorReq request)
        {
            return ExecuteOperation<MTNQrGeneratorService, MtnQrGeneratorReq, MtnQrGeneratorRes>(request);
        }

        public BuildTransactionChartRes BuildTransactionChart(BuildTransactionChartReq buildTransactionChartReq)
        {
            return ExecuteOperation<BuildTransactionChartService, BuildTransactionChartReq, BuildTransactionChartRes>(buildTransactionChartReq);
        }        
        public FilterTransactionRes FilterTransactions(FilterTransactionReq filterTransactionReq)
        {
            return ExecuteOperation<FilterTransactionsService, FilterTransactionReq, FilterTransactionRes>(filterTransactionReq);
        }

        public UpdateTokenRes UpdateToken(UpdateTokenReq updateTokenReq)
        {
            return ExecuteOperation<UpdateTokenService, UpdateTokenReq, UpdateTokenRes>(updateTokenReq);
        }

        public ConfirmRefundTransferPayLinkRes RefundTransaction(ConfirmRefundTransferPayLinkReq refundTransactionReq)
        {
            // The public name says refund, but the messages are the
            // ConfirmRefundTransferPayLinkReq and ConfirmRefundTransferPayLinkRes pair. Callers
            // must build the confirm-transfer request type to reach RefundTransactionService.
            return ExecuteOperation<RefundTransactionService, ConfirmRefundTransferPayLinkReq, ConfirmRefundTransferPayLinkRes>(refundTransactionReq);
        }	 
		
        public ISOQRParseRes ParseISOQR(ISOQRParseReq request)
        {
            return ExecuteOperation<ParseISOQRService, ISOQRParseReq, ISOQRParseRes>(request);
        }

        public SendM2MRes M2MTransaction(SendM2MReq request) 
        {
            return ExecuteOperation<M2MTransactionService, SendM2MReq, SendM2MRes>(request);
        }

        public GetNotificationListRes GetNotificationList(GetNotificationListReq getNotificationListReq)
        {
            return ExecuteOperation<GetNotificationListService, GetNotificationListReq, GetNotificationListRes>(getNotificationListReq);
        }

        public OpenSupportTicketRes OpenSupportTicket(OpenSupportTicketReq openSupportTicketReq)
        {
            return ExecuteOperation<OpenSupportTicketService, OpenSupportTicketReq, OpenSupportTicketRes>(openSupportTicketReq);
        }

        public OpenSupportTicketLookupsRes OpenSupportTicketLookups(OpenSupportTicketLookupsReq openSupportTicketLookupsReq)
        {
            return ExecuteOperation<OpenSupportTickeLookupstService, OpenSupportTicketLookupsReq, OpenSupportTicketLookupsRes>(openSupportTicketLookupsReq);
        }

        public SendReceiptToEmailRes SendReceiptToEmail(SendReceiptToEmailReq sendReceiptToEmailReq)
        {
            return ExecuteOperation<SendReceiptToEmailService, SendReceiptToEmailReq, SendReceiptToEmailRes>(sendReceiptToEmailReq);
        }

        public ForceUpdatePasswordRes ForceUpdatePassword(ForceUpdatePasswordReq forceUpdatePasswordReq)
        {
            return ExecuteOperation<ForceUpdatePasswordService, ForceUpdatePasswordReq, ForceUpdatePasswordRes>(forceUpdatePasswordReq);
        }

        public CheckOnlinePinRes CheckOnlinePin(CheckOnlinePinReq checkOnlinePinReq)
        {
            return ExecuteOperation<CheckOnlinePinService, CheckOnlinePinReq, CheckOnlinePinRes>(checkOnlinePinReq);
        }

        public GetAdditionalDataRes GetAdditionalData(GetAdditionalDataReq request)
        {
            return ExecuteOperation<GetAdditionalDataService, GetAdditionalDataReq, GetAdditionalDataRes>(request);
        }

        public ChangeNotificationSeenRes ChangeNotificationSeen(ChangeNotificationSeenReq checkOnlinePinReq)
        {
            return ExecuteOperation<ChangeNotificationSeenService, ChangeNotificationSeenReq, ChangeNotificationSeenRes>(checkOnlinePinReq);
        }

        public InitiateOrderRes InitiateOrder(InitiateOrderReq initiateOrderReq)
        {
            return ExecuteOperation<InitiateOrderService, InitiateOrderReq, InitiateOrderRes>(initiateOrderReq);
        }

        public GetOrderStatusRes GetOrderStatus(GetOrderStatusReq request)
        {
            return ExecuteOperation<GetOrderStatusService, GetOrderStatusReq, GetOrderStatusRes>(request);
        }

        public CheckOpenOrdersRes CheckOpenOrders(CheckOpenOrdersReq request)
        {
            return ExecuteOperation<CheckOpenOrdersService, CheckOpenOrdersReq, CheckOpenOrdersRes>(request);
        }

        public CancelOrderRes CancelOrder(CancelOrderReq request)
        {
            return ExecuteOperation<CancelOrderService, CancelOrderReq, CancelOrderRes>(request);
        }
        public Compose3DSTransactionRes Compose3DSTransaction(Compose3DSTransactionReq request)
        {
            return ExecuteOperation<Compose3DSTransactionService, Compose3DSTransactionReq, Compose3DSTransactionRes>(request);
        }
        /// <summary>
        /// Logout is declared with the base PayLinkRequestBase and PayLinkResponseBase types. Any
        /// request deriving from PayLinkRequestBase is accepted, and callers receive only what the
        /// base response type exposes.
        /// </summary>
        public PayLinkResponseBase Logout(PayLinkRequestBase request)
        {
            return ExecuteOperation<LogoutService, PayLinkRequestBase, PayLinkResponseBase>(request);
        }

        public Process3DSTransactionRes Process3DSTransaction(Process3DSTransactionReq request)
        {
            return ExecuteOperation<Process3DSTransactionService, Process3DSTransactionReq, Process3DSTransactionRes>(request);
        }
        
        public SendSmsRes SendSms(SendSmsReq request)
        {
            return ExecuteOperation<SendSmsService, SendSmsReq, SendSmsRes>(request);
        }
        public SendEmailRes SendEmail(SendEmailReq request)
        {
            return ExecuteOperation<SendEmailService, SendEmailReq, SendEmailRes>(request);
        }

        public PayOnDeliveryResponse PayOnDelivery(PayOnDeliveryRequest request)
        {
            return ExecuteOperation<PayOnDeliveryService, PayOnDeliveryRequest, PayOnDeliveryResponse>(request);
        }
        public CaptureRes Capture(CaptureReq request)
        {
            return ExecuteOperation<CaptureService, CaptureReq, CaptureRes>(request);
        }
        public ForgotPasswordRes ForgotPassword(ForgotPasswordReq request)
        {
            return ExecuteOperation<ForgotPasswordService, ForgotPasswordReq, ForgotPasswordRes>(request);
        }

        public NewMerchantInquiryRes NewMerchantInquiry(NewMerchantInquiryReq request)
        {
            return ExecuteOperation<NewMerchantInquiryService, NewMerchantInquiryReq, NewMerchantInquiryRes>(request);
        }

        public CheckAppVersionRes CheckAppVersion(CheckAppVersionReq request)
        {
            return ExecuteOperation<CheckAppVersionService, CheckAppVersionReq, CheckAppVersionRes>(request);
        }

        public BillersInqRes BillersInq(BillersInqReq request)
        {
            return ExecuteOperation<BillersInqService, BillersInqReq, BillersInqRes>(request);
        }

        public InvoiceInqRes InvoiceInq(InvoiceInqReq request)
        {
            return ExecuteOperation<InvoiceInqService, InvoiceInqReq, InvoiceInqRes>(request);
        }

        public PayInvoiceRes PayInvoice(PayInvoiceReq request)
        {
            return ExecuteOperation<PayInvoiceService, PayInvoiceReq, PayInvoiceRes>(request);
        }

        public SearchOrdersRes SearchOrders(SearchOrdersReq request)
        {
            return ExecuteOperation<SearchOrdersService, SearchOrdersReq, SearchOrdersRes>(request);
        }

        public SearchOrderPaymentsRes SearchOrderPayments(SearchOrderPaymentsReq request)
        {
            return ExecuteOperation<SearchOrderPaymentsService, SearchOrderPaymentsReq, SearchOrderPaymentsRes>(request);
        }

        public FetchAllMerchantRes FetchAllMerchantData(FetchAllMerchantReq request)
        {
           return ExecuteOperation<FetchAllMerchantDataService, FetchAllMerchantReq, FetchAllMerchantRes>(request);
        }

        public VoidAuthTransactionRes VoidAuthTransaction(VoidAuthTransactionReq request)
        {
            return ExecuteOperation<VoidAuthTransactionService, VoidAuthTransactionReq, VoidAuthTransactionRes>(request);
        }
        /// <summary>
        /// The operation type is Fetch3DSTransaction while the messages are named
        /// Fetch3DTransaction. The names differ by one letter, so both must be spelled exactly as
        /// declared elsewhere.
        /// </summary>
        public Fetch3DTransactionRes Fetch3DTransaction(Fetch3DTransactionReq request)
        {
            return ExecuteOperation<Fetch3DSTransaction, Fetch3DTransactionReq, Fetch3DTransactionRes>(request);
        }

        public GetCountryListRes FetchCountryList(GetCountryListReq request)
        {
            return ExecuteOperation<FetchCountryListService, GetCountryListReq, GetCountryListRes>(request);
        }
        public GenerateQuickCodeRes GenerateQuickCode(GenerateQuickCodeReq request)
        {
            return ExecuteOperation<GenerateQuickCodeServices, GenerateQuickCodeReq, GenerateQuickCodeRes>(request);
        }

        /// <summary>
        /// The parameter has the same name as its type. In the type-argument list the name resolves
        /// to the type, while as the call argument a simple-name lookup finds the parameter first,
        /// so the request instance is what gets passed.
        /// </summary>
        public LBAnonymousSecureHashRes AnonymousSecureHashOperations(LBAnonymousSecureHashReq LBAnonymousSecureHashReq)
        {
            return ExecuteOperation<LBAnonymousSecureHashService, LBAnonymousSecureHashReq, LBAnonymousSecureHashRes>(LBAnonymousSecureHashReq);
        }

        public void Payment3DSResult()
        {
        }

        /// <summary>
        /// To get Push Notification for webhooks
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public TxnPushNotificationsRes TxnPushNotificationsService(TxnPushNotificationsReq request)
        {
            // The method shares its name with the operation type TxnPushNotificationsService. As
            // with the other same-named pairs, the type argument still binds to the type, because
            // method members are not candidates in a type-name lookup.
            return ExecuteOperation<TxnPushNotificationsService, TxnPushNotificationsReq, TxnPushNotificationsRes>(request);
        }

        public ResendOrderNotificationResponse ResendOrderNotification(ResendOrderNotificationRequest request)
        {
            return ExecuteOperation<ResendOrderNotificationService, ResendOrderNotificationRequest, ResendOrderNotificationResponse>(request);
        }

        public SaveUserSurveyRes SaveUserSurvey(SaveUserSurveyReq request)
        {
            return ExecuteOperation<SaveUserSurveyService, SaveUserSurveyReq, SaveUserSurveyRes>(request);
        }

        public GetMerchantInvoiceBalanceRes GetMerchantInvoiceBalance(GetMerchantInvoiceBalanceReq request)
        {
            return ExecuteOperation<GetMerchantInvoiceBalanceService, GetMerchantInvoiceBalanceReq, GetMerchantInvoiceBalanceRes>(request);
        }

        /// <summary>
        /// Get Last Transaction Details For Invoice
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetLastInvoiceTransactionRes GetLastInvoiceTransaction(GetLastInvoiceTransactionReq request)
        {
            return ExecuteOperation<GetLastInvoiceTransactionService, GetLastInvoiceTransactionReq, GetLastInvoiceTransactionRes>(request);
        }


        public SearchInvoiceTransactionsRes SearchInvoiceTransactions(SearchInvoiceTransactionsReq request)
        {
            return ExecuteOperation<SearchInvoiceTransactionsService, SearchInvoiceTransactionsReq, SearchInvoiceTransactionsRes>(request);
        }

        /// <summary>
        /// To get Local Invoice From Merchant Reference Code
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public GetLocalInvoiceRes GetLocalInvoice(GetLocalInvoiceReq request)
        {
            return ExecuteOperation<GetLocalInvoiceService, GetLocalInvoiceReq, GetLocalInvoiceRes>(request);
        }

        public OrderYallaCodeRespons GetYallaCode(OrderYallaCodeRequest request)
        {
            return ExecuteOperation<OrderYallaCodeService, OrderYallaCodeRequest, OrderYallaCodeRespons>(request);
        }

        public PayYallaCodeOrderRes PayYallaCodeOrder(PayYallaCodeOrderReq request)
        {
            return ExecuteOperation<PayYallaCodeOrderService, PayYallaCodeOrderReq, PayYallaCodeOrderRes>(request);
        }

        public GetReceiptLinkRes GetReceiptLink(GetReceiptLinkReq request)
        {
            return ExecuteOperation<GetReceiptLinkService, GetReceiptLinkReq, GetReceiptLinkRes>(request);
        }

        /// <summary>
        /// Samsung Pay API
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public InitiateSamsungPayRes InitiateSamsungPay(InitiateSamsungPayReq request)
        {
            // Calling through this is equivalent to the unqualified calls elsewhere; both reach
            // the same inherited ExecuteOperation.
            return this.ExecuteOperation<InitiateSamsungPayService, InitiateSamsungPayReq, InitiateSamsungPayRes>(request);
        }

        public RegisterMerchantRes RegisterMerchant(RegisterMerchantReq request)
        {
            return this.ExecuteOperation<RegisterMerchantService, RegisterMerchantReq, RegisterMerchantRes>(request);
        }      

        public RegisterTerminalRes RegisterTerminal(RegisterTerminalReq request)
        {
            return ExecuteOperation<RegisterTerminalService, RegisterTerminalReq, RegisterTerminalRes>(request);
        }

        public CheckCardBalanceForPointRes CheckCardBalanceForPoint(CheckCardBalanceForPointReq request)
        {
            return ExecuteOperation<CheckCardBalanceForPointService, CheckCardBalanceForPointReq, CheckCardBalanceForPointRes>(request);
        }

        public GenerateOTPForPointRes GenerateOTPForPoint(GenerateOTPForPointReq request)
        {
            return ExecuteOperation<GenerateOTPForPointService, GenerateOTPForPointReq, GenerateOTPForPointRes>(request);
        }

        /// <summary>
        /// The request and response types keep the Service infix
        /// (GenerateMerchantCashOTPServiceReq/Res), unlike the operation type's neighbours, so they
        /// must be referenced with that exact spelling.
        /// </summary>
        public GenerateMerchantCashOTPServiceRes GenerateMerchantCashOTP(GenerateMerchantCashOTPServiceReq request)
        {
            return ExecuteOperation<GenerateMerchantCashOTPService, GenerateMerchantCashOTPServiceReq, GenerateMerchantCashOTPServiceRes>(request);
        }
       
        #region PayLink Api

        /// <summary>
        /// The push-order methods in this region each pair one operation type with its own request
        /// and response types. No state links PushPaymentOrder to the later status, cancel or
        /// last-order calls at this layer; any connection between them lives in the messages and
        /// the operations.
        /// </summary>
        public PushPaymentOrderRes PushPaymentOrder(PushPaymentOrderReq request)
        {
            return ExecuteOperation<PushPaymentOrderService, PushPaymentOrderReq, PushPaymentOrderRes>(request);
        }

        public PushOrderDetailsRes PushOrderDetails(PushOrderDetailsReq request)
        {
            return ExecuteOperation<PushOrderDetailsService, PushOrderDetailsReq, PushOrderDetailsRes>(request);
        }

        public LastPushOrderRes LastPushOrder(LastPushOrderReq request)
        {
            return ExecuteOperation<LastPushOrderService, LastPushOrderReq, LastPushOrderRes>(request);
        }

        public CancelPushOrderRes CancelPushOrder(CancelPushOrderReq request)
        {
            return ExecuteOperation<CancelPushOrderService, CancelPushOrderReq, CancelPushOrderRes>(request);
        }

        public PushOrderStatusRes PushOrderStatus(PushOrderStatusReq request)
        {
            return ExecuteOperation<PushOrderStatusService, PushOrderStatusReq, PushOrderStatusRes>(request);
        }

        #endregion


        #region ApplePay
        public ApplePayStartSessionRes ApplePayStartSession(ApplePayStartSessionReq request)
        {
            return ExecuteOperation<ApplePayStartSessionService, ApplePayStartSessionReq, ApplePayStartSessionRes>(request);
        }
        #endregion

        

        public GetCurrenciesRes GetCurrencies(GetCurrenciesReq request)
        {
            return ExecuteOperation<GetCurrenciesService, GetCurrenciesReq, GetCurrenciesRes>(request);
        }

        public PayByBenefitRes PayByBenefit(PayByBenefitReq request)
        {
            return ExecuteOperation<PayByBenefitService, PayByBenefitReq, PayByBenefitRes>(request);
        }
        public BalanceInqRes GetBalanceInquiry(BalanceInqReq request)
        {
            return ExecuteOperation<BalanceInquiryService, BalanceInqReq, BalanceInqRes>(request);
        }

        #region MoMoPay

        /// <summary>
        /// Register New Account in MomoPay Gateway
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MoMoPayRegisterRes MoMoPayRegister(MoMoPayRegisterReq request) 
        {
            // MoMoPayRegister uses MoMoPayRegisterReq, while MoMoPayRegisterAccount further down
            // uses AccountRegisterReq with a different operation. The two registrations are
            // separate entry points with distinct message types.
            return ExecuteOperation<MoMoPayRegisterService, MoMoPayRegisterReq, MoMoPayRegisterRes>(request);
        }

        /// <summary>
        /// To reset password from mobile application
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MoMoPayResetPasswordRes MoMoPayAuthorizeForResetPassword(MoMoPayResetPasswordReq request) 
        {
            // This authorize step uses MoMoPayResetPasswordReq and MoMoPayResetPasswordRes, even
            // though those names read like the reset itself. The actual reset below takes the
            // MoMoPayDoResetPassword messages, so the two request types must not be swapped when
            // calling.
            return ExecuteOperation<MoMoPayAuthorizeForResetPasswordService, MoMoPayResetPasswordReq, MoMoPayResetPasswordRes>(request);
        }

        /// <summary>
        /// Reset Account Password
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MoMoPayDoResetPasswordRes MoMoPayResetPassword(MoMoPayDoResetPasswordReq request) 
        {
            // The public name is MoMoPayResetPassword, but the operation type is
            // MOMOPayResetPasswordService, with different casing, paired with the
            // MoMoPayDoResetPassword messages.
            return ExecuteOperation<MOMOPayResetPasswordService, MoMoPayDoResetPasswordReq, MoMoPayDoResetPasswordRes>(request);
        }


        /// <summary>
        /// User Login with Momo Pay
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public AccountLoginRes MOMOPayLogin(AccountLoginReq request)
        {
            return ExecuteOperation<MOMOPayLoginAccountService, AccountLoginReq, AccountLoginRes>(request);
        }

        /// <summary>
        /// Check Momo Pay Token Expired Date
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CheckTokenRes MOMOPayCheckToken(CheckTokenReq request) 
        {
            return ExecuteOperation<MOMOPayCheckTokenService, CheckTokenReq, CheckTokenRes>(request);
        }

        /// <summary>
        /// Register New Customer Account in MomoPay Gateway
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public AccountRegisterRes MoMoPayRegisterAccount(AccountRegisterReq request)
        {
            return ExecuteOperation<MOMOPayRegisterAccountService, AccountRegisterReq, AccountRegisterRes>(request);
        }

        /// <summary>
        /// To Get Merchant Info
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MoMoPayGetMerchantInfoRes MoMoPayGetMerchantInfo(MoMoPayGetMerchantInfoReq request) 
        {
            return ExecuteOperation<MoMoPayGetMerchantInfoService, MoMoPayGetMerchantInfoReq, MoMoPayGetMerchantInfoRes>(request);
        }

        /// <summary>
        /// To Check If MoMoPay Merchant is registered
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MOMOPayCheckMerchantIsRegisterRes MOMOPayCheckMerchantIsRegister(MOMOPayCheckMerchantIsRegisterReq request)
        {
            return ExecuteOperation<MOMOPayCheckMerchantIsRegisterService, MOMOPayCheckMerchantIsRegisterReq, MOMOPayCheckMerchantIsRegisterRes>(request);
        }


        #endregion


        #region Tokenization
        public GetSessionForCustomerRes GetSessionForCustomerToken(GetSessionForCustomerReq request) 
        {
            // The tokenization methods expose the operations as GetSessionForCustomerToken and
            // GetAllCardsForCustomerToken, while the operation types carry a Tokenization prefix.
            // Searching by the public name alone will not find the operation type.
            return ExecuteOperation<TokenizationGetSessionForCustomerService, GetSessionForCustomerReq, GetSessionForCustomerRes>(request);
        }

        public GetAllCardsForCustomerRes GetAllCardsForCustomerToken(GetAllCardsForCustomerReq request) 
        {
            return ExecuteOperation<TokenizationGetAllCardsForCustomerService, GetAllCardsForCustomerReq, GetAllCardsForCustomerRes>(request);
        }

        public MerchantDetailsRes GetMerchantDetails(MerchantDetailsReq request) 
        {
            // The operation type is MerchantDetails, with no Service suffix, and differs from the
            // method name GetMerchantDetails.
            return ExecuteOperation<MerchantDetails, MerchantDetailsReq, MerchantDetailsRes>(request);
        }

        public void MoMoPayCallBackURL(MoMoPayCallBackReq request) 
        {
            // Unlike every other method here, this one does not go through ExecuteOperation. It
            // hands the request straight to MoMoPayCallBackManager.SetIsReturnCallBack and, being
            // void, sends no response body back to the caller.
            MoMoPayCallBackManager.SetIsReturnCallBack(request);
        }


        public MomoPayTransferAfterDeliveryServiceRes MomoPayTransferAfterDeliveryService(MomoPayTransferAfterDeliveryServiceReq request)
        {
            // The method name repeats the operation type name; the type argument still binds to
            // the type, since lookup in that position skips methods.
            return ExecuteOperation<MomoPayTransferAfterDeliveryService, MomoPayTransferAfterDeliveryServiceReq, MomoPayTransferAfterDeliveryServiceRes>(request);
        }

        public MomoPayCheckTransferStatusRes MomoPayCheckTransferStatus(MomoPayCheckTransferStatusReq request) 
        {
            return ExecuteOperation<MomoPayCheckTransferStatusService, MomoPayCheckTransferStatusReq, MomoPayCheckTransferStatusRes>(request);
        }
        #endregion


        #region Country
        public GetCountryStateRes GetCountryStates(GetCountryStateReq request)
        {
            return ExecuteOperation<GetCountryStateService, GetCountryStateReq, GetCountryStateRes>(request);
        }
        #endregion Country


        #region Merchant Category Code
        public GetBankGroupsCategoryCodesRes GetBankGroupsCategoryCodesService(GetBankGroupsCategoryCodesReq request)
        {
            // The method and its operation type share the name GetBankGroupsCategoryCodesService.
            // Renaming the method does not affect which type is run.
            return ExecuteOperation<GetBankGroupsCategoryCodesService, GetBankGroupsCategoryCodesReq, GetBankGroupsCategoryCodesRes>(request);
        }

        #endregion Merchant Category Code

        public MomoPayRefundTransferRes MomoPayRefundTransferService(MomoPayRefundTransferReq momoPayRefundTransferReq)
        {
            return ExecuteOperation<MomoPayRefundTransferService, MomoPayRefundTransferReq, MomoPayRefundTransferRes>(momoPayRefundTransferReq);
        }


        public MTNRefundRes MTNRefundService(MTNRefundReq _MTNRefundReq)
        {
            // The parameter name carries a leading underscore, but it is an ordinary parameter
            // passed unchanged. The method name matches the MTNRefundService operation type, which
            // the type argument resolves to.
            return this.ExecuteOperation<MTNRefundService, MTNRefundReq, MTNRefundRes>(_MTNRefundReq);
        }
        #region Financial Transactions Operation
        /// <summary>
        /// The operation methods here use the unqualified CalculateTotalsReq, CSVFileReq and
        /// similar message types from the imported namespaces. The merchant region below names its
        /// same-named types by full namespace to keep them distinct.
        /// </summary>
        public CalculateTotalsRes FinancialTransactionsOperationService(CalculateTotalsReq _Request)
        {
            return this.ExecuteOperation<FinancialTransactionsOperationService, CalculateTotalsReq, CalculateTotalsRes>(_Request);
        }
        public CSVFileRes FinancialTransactionsOperationCSVService(CSVFileReq _Request)
        {
            return this.ExecuteOperation<FinancialTransactionsOperationCSVService, CSVFileReq, CSVFileRes>(_Request);
        }
        public RequestAndResponceRes FinancialTransactionsOperationGetRequestAndResponceService(RequestAndResponceReq _Request)
        {
            return this.ExecuteOperation<FinancialTransactionsOperationGetRequestAndResponceService, RequestAndResponceReq, RequestAndResponceRes>(_Request);
        }
        public GetLegsRes FinancialTransactionsOperationGetLegsService(GetLegsReq _Request)
        {
            return this.ExecuteOperation<FinancialTransactionsOperationGetLegsService, GetLegsReq, GetLegsRes>(_Request);
        }
        public SettleNowRes FinancialTransactionsOperationSettleNowService(SettleNowReq _Request)
        {
            return this.ExecuteOperation<FinancialTransactionsOperationSettleNowService, SettleNowReq, SettleNowRes>(_Request);
        }
        #endregion
        #region Financial Transactions Merchant
        /// <summary>
        /// Both the request and response are qualified with the Merchant namespace, so these
        /// CalculateTotals messages differ from the unqualified ones taken by
        /// FinancialTransactionsOperationService. Removing the qualifier would bind to the other
        /// types or make the name ambiguous.
        /// </summary>
        public Common.Message.FinancialTransactions.Merchant.CalculateTotalsRes FinancialTransactionsMerchantService(Common.Message.FinancialTransactions.Merchant.CalculateTotalsReq _Request)
        {
            return this.ExecuteOperation<FinancialTransactionsMerchantService, Common.Message.FinancialTransactions.Merchant.CalculateTotalsReq, Common.Message.FinancialTransactions.Merchant.CalculateTotalsRes>(_Request);
        }
        public Common.Message.FinancialTransactions.Merchant.CSVFileRes FinancialTransactionsMerchantCSVService(Common.Message.FinancialTransactions.Merchant.CSVFileReq _Request)
        {
            // The CSV export follows the same pattern: Merchant-namespace CSVFileReq and
            // CSVFileRes, kept apart from the operation-side CSV types by full qualification.
            return this.ExecuteOperation<FinancialTransactionsMerchantCSVService, Common.Message.FinancialTransactions.Merchant.CSVFileReq, Common.Message.FinancialTransactions.Merchant.CSVFileRes>(_Request);
        }
        #endregion
    }
}
