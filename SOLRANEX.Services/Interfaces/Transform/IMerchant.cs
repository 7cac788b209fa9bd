/*
 * Declares the merchant WCF contract, the widest in this set. It covers merchant search, fetch,
 * save and id checks; branches, batches and terminals; pay-link orders; wallet, mVisa and deposit
 * calls; MDR and exceptional data; bulk flows for R2P, merchants, refunds and order upload files;
 * and balance searches. Every operation is a JSON POST with a bare body, so each takes exactly one
 * request message, sent as the whole body, and returns one unwrapped response. Each address is the
 * service address plus the method name. Several operations share request or response types, as
 * noted on each.
 */
using Common.Message.MerchantMessages;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Framework.MerchantManagement;
using SOLRANEX.MerchantManagement;
using SOLRANEX.MerchantManagement.Invoice;
using SOLRANEX.Services;
using SOLRANEX.TahweelManagement;
using SOLRANEX.mVisaManagement;
using Common.Message.EBCMessages;
using Common.Message.mVisaMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    /// <summary>
    /// Some methods spell out full namespaces for their message types. This pins each type to the
    /// namespace written, whatever the using directives above bring in.
    /// </summary>
    [ServiceContract]
    public interface IMerchant
    {
        /// <summary>
        /// Search and SearchGrid take the same SearchMerchantReq but return different response
        /// types, so one filter shape yields two JSON result shapes on two routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchMerchantRes Search(SearchMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchMerchantGridRes SearchGrid(SearchMerchantReq request);

        /// <summary>
        /// FetchMerchantReq is also the request type of FetchAllMerchantByAggregatorId and
        /// FetchChildMerchant. Changing its fields affects all three routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantRes Fetch(FetchMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveMerchantRes Save(SaveMerchantReq request);

        /// <summary>
        /// FetchAll and FetchAllCustom both take FetchAllMerchantReq. FetchAllCustom answers with
        /// FetchAllCustomMerchantRes instead of FetchAllMerchantRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllMerchantRes FetchAll(FetchAllMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllCustomMerchantRes FetchAllCustom(FetchAllMerchantReq request);

        /// <summary>
        /// Takes the single-merchant FetchMerchantReq yet returns FetchAllMerchantRes, the same
        /// response type as FetchAll, so clients can read both routes' results with one type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllMerchantRes FetchAllMerchantByAggregatorId(FetchMerchantReq request);

        /// <summary>
        /// Another route that takes FetchMerchantReq; this one answers with FetchChildMerchantRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchChildMerchantRes FetchChildMerchant(FetchMerchantReq request);

        /// <summary>
        /// ValidateMerchantId and GetNewMerchantId have separate messages, and nothing in the
        /// contract ties one call to the other.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateMerchantIdRes ValidateMerchantId(ValidateMerchantIdReq request);

        /// <summary>
        /// FetchTerminals and FetchAssignedTerminals use distinct request and response types, so
        /// their filters are not interchangeable.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllMerchantTerminalRes FetchTerminals(FetchAllMerchantTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAssignedMerchantTerminalRes FetchAssignedTerminals(FetchAssignedMerchantTerminalReq request);

        /// <summary>
        /// The branch operations (fetch, fetch all, save, search) and the batch operations (fetch,
        /// save, search) each have their own message pair per route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantBranchRes FetchMerchantBranch(FetchMerchantBranchReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantBatchRes FetchMerchantBatch(FetchMerchantBatchReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllMerchantBranchRes FetchAllMerchantBranch(FetchAllMerchantBranchReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveMerchantBranchRes SaveMerchantBranch(SaveMerchantBranchReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveMerchantBatchRes SaveMerchantBatch(SaveMerchantBatchReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchMerchantBranchRes SearchMerchantBranch(SearchMerchantBranchReq request);

        /// <summary>
        /// The route is SearchMerchantBatch, while the message types are spelled
        /// SearchMerchantBatchsReq and SearchMerchantBatchsRes. Type names appear only in code, not
        /// in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchMerchantBatchsRes SearchMerchantBatch(SearchMerchantBatchsReq request);

        /// <summary>
        /// SavePayLinkOrder and SavePayLinkOrderDocument are separate POSTs with separate messages,
        /// and the contract enforces no order between them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SavePayLinkOrderRes SavePayLinkOrder(SavePayLinkOrderReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SavePayLinkOrderDocumentRes SavePayLinkOrderDocument(SavePayLinkOrderDocumentReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchPayLinkOrderRes SearchPayLinkOrder(SearchPayLinkOrderReq request);

        /// <summary>
        /// The route is OrderPaymentTransaction, but the message types are the
        /// SearchPayLinkOrderPayment pair.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchPayLinkOrderPaymentRes OrderPaymentTransaction(SearchPayLinkOrderPaymentReq request);

        /// <summary>
        /// Has its own request type, while GetAllBraroNiaCode below takes GetParentChildWalletReq.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetBraroNiaCodeRes GetBraroNiaCode(GetBraroNiaCodeReq request);

        /// <summary>
        /// Takes GetParentChildWalletReq, the same request type as GetParentChildWallet, so one
        /// payload shape feeds both routes. Their response types differ.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetAllBraroNiaCodeRes GetAllBraroNiaCode(GetParentChildWalletReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetNewMerchantIdRes GetNewMerchantId(GetNewMerchantIdReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckWalletNumberRes CheckWalletNumber(CheckWalletNumberReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MVisaBinMerchantRes MVisaBinMerchant(MVisaBinMerchantReq request);

        /// <summary>
        /// Both messages are qualified with Common.Message.TahweelMessages. The route is
        /// UnRegisterMobile, with a capital R, while the types use UnregisterMobile.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.TahweelMessages.UnregisterMobileRes UnRegisterMobile(Common.Message.TahweelMessages.UnregisterMobileReq request);

        /// <summary>
        /// Qualified the same way: both the request and the response come from TahweelMessages.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.TahweelMessages.ForceAdviceRes ForceAdvice(Common.Message.TahweelMessages.ForceAdviceReq request);

        /// <summary>
        /// The request and response come from different namespaces, the request from mVisaMessages
        /// and the response from EBCMessages, each written out in full.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.EBCMessages.P2MRefundmVisaRes P2MRefundmVisa(Common.Message.mVisaMessages.P2MRefundmVisaReq request);

        /// <summary>
        /// The method name starts in lower case, so the route is mVisaAccount exactly as spelled.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        mVisaAccountRes mVisaAccount(mVisaAccountReq request);

        /// <summary>
        /// Deposit uses TahweelMessages types, qualified in full like UnRegisterMobile and
        /// ForceAdvice.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.TahweelMessages.DepositRes Deposit(Common.Message.TahweelMessages.DepositReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetParentChildWalletRes GetParentChildWallet(GetParentChildWalletReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantMDRTemplateRes FetchMerchantMDRTemplate(FetchMerchantMDRTemplateReq request);

        /// <summary>
        /// The message types use Request and Response suffixes instead of the Req and Res used
        /// elsewhere in this contract. Only the naming differs; the binding is the same.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetOrderDetailsResponse GetOrderDetails(GetOrderDetailsRequest request);

        /// <summary>
        /// The bulk R2P routes are ValidateBulkR2P, SearchBulkR2PMaster, SearchBulkR2PDetails,
        /// SaveBulkR2P and StopSaveBulkR2P further down, each with its own message pair. The master
        /// search and the details search are separate routes. Any order among validate, save and
        /// stop is not set by this contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateBulkR2PRes ValidateBulkR2P(ValidateBulkR2PReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkR2PMasterRes SearchBulkR2PMaster(SearchBulkR2PMasterReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkR2PDetailsRes SearchBulkR2PDetails(SearchBulkR2PDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkR2PRes SaveBulkR2P(SaveBulkR2PReq request);

        /// <summary>
        /// SendR2P stands apart from the bulk R2P routes, with its own SendR2PReq and SendR2PRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendR2PRes SendR2P(SendR2PReq request);

        /// <summary>
        /// The bulk merchant routes follow the same naming as the bulk R2P ones: validate, master
        /// search, details search and save, with StopSaveBulkMerchant further down.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateBulkMerchantRes ValidateBulkMerchant(ValidateBulkMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkMerchantMasterRes SearchBulkMerchantMaster(SearchBulkMerchantMasterReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkMerchantDetailsRes SearchBulkMerchantDetails(SearchBulkMerchantDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkMerchantRes SaveBulkMerchant(SaveBulkMerchantReq request);

        /// <summary>
        /// The route is GetMerchantMDRAndExceptional, while the message types are named
        /// GetMerchantMDRAndException.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetMerchantMDRAndExceptionRes GetMerchantMDRAndExceptional(GetMerchantMDRAndExceptionReq request);

        /// <summary>
        /// GetMerchantExceptional and GetMerchantMDRData share both request and response types, so
        /// their JSON has the same shape and only the route name separates them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetMerchantExceptionalRes GetMerchantExceptional(GetMerchantExceptionalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetMerchantExceptionalRes GetMerchantMDRData(GetMerchantExceptionalReq request);

        /// <summary>
        /// StopSaveBulkMerchant and StopSaveBulkR2P pair by name with SaveBulkMerchant and
        /// SaveBulkR2P, but each has its own message types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StopSaveBulkMerchantRes StopSaveBulkMerchant(StopSaveBulkMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StopSaveBulkR2PRes StopSaveBulkR2P(StopSaveBulkR2PReq request);

        /// <summary>
        /// The bulk order upload file operations are save, search and fetch, each with its own
        /// messages.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkOrderUploadFileRes SaveBulkOrderUploadFile(SaveBulkOrderUploadFileReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkOrderUploadFileRes SearchBulkOrderUploadFile(SearchBulkOrderUploadFileReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBulkOrderUploadFileRes FetchBulkOrderUploadFile(FetchBulkOrderUploadFileReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ResendOrderNotificationRes ResendOrderNotification(ResendOrderNotificationReq request);

        /// <summary>
        /// The bulk refund routes are validate, master search, details search, save and stop-save,
        /// the same five-part naming as the R2P and merchant bulk flows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateBulkRefundRes ValidateBulkRefund(ValidateBulkRefundReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkRefundMasterRes SearchBulkRefundMaster(SearchBulkRefundMasterReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkRefundDetailsRes SearchBulkRefundDetails(SearchBulkRefundDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkRefundRes SaveBulkRefund(SaveBulkRefundReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StopSaveBulkRefundRes StopSaveBulkRefund(StopSaveBulkRefundReq request);

        /// <summary>
        /// SearchMerchantBalance and SearchMerchantNegativeBalance are separate routes with
        /// separate request and response types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchMerchantBalanceRes SearchMerchantBalance(SearchMerchantBalanceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchMerchantNegativeBalanceRes SearchMerchantNegativeBalance(SearchMerchantNegativeBalanceReq request);
    }
}
