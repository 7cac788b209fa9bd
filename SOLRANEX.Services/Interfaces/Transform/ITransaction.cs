/*
 * Declares the JSON-over-HTTP contract for transaction, settlement, fee, balance, withdrawal,
 * receipt e-mail and bulk dispute operations. A WCF service class implements ITransaction, and
 * when it is exposed through a web HTTP endpoint, each POST whose path ends in a method name
 * reaches that method. The bare JSON body is read as the declared request type, and the returned
 * object is written as the bare response. The interface holds no state, so validation and any
 * relation between calls, such as a capture, refund or void of an earlier transaction, live in the
 * implementation.
 */
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.TransactionManagement;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    /// <summary>
    /// Every operation here uses the default path, its method name. Fetch, FetchAll and Search
    /// therefore share names with operations in other contracts and are told apart only by the
    /// endpoint address where ITransaction is hosted.
    /// </summary>
    [ServiceContract]
    public interface ITransaction
    {
        /// <summary>
        /// Every operation is POST only, so even this read-style call must be sent as a POST with a
        /// JSON body. A GET to the same path does not match the operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchTransactionRes Fetch(FetchTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllTransactionRes FetchAll(FetchAllTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GeoSearchTransactionRes GeoSearch(GeoSearchTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchTransactionRes Search(SearchTransactionReq request);

        /// <summary>
        /// Search and SearchGrid accept the same SearchTransactionReq but return different types,
        /// SearchTransactionRes and SearchTransactionGridRes. One request shape thus yields two
        /// result formats, depending on the path posted to.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchTransactionGridRes SearchGrid(SearchTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchTransactionReceiptRes FetchReceipt(FetchTransactionReceiptReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchSettlementRes SearchSettlement(SearchSettlementReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchCustomerReceiptRes FetchCustomerReceipt(FetchCustomerReceiptReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchWalletSettlementRes FetchWalletSettlement(FetchWalletSettlementReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetTopMerchantRes GetTopMerchant(GetTopMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchTerminalsLastTransactionRes SearchTerminalsLastTransaction(SearchTerminalsLastTransactionReq request);

        /// <summary>
        /// CaptureTransaction, RefundTransaction and VoidAuthTransaction are separate operations,
        /// each with its own message pair. The contract does not tie any of them to an earlier
        /// call, so such rules can only come from the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CaptureTransactionRes CaptureTransaction(CaptureTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RefundTransactionRes RefundTransaction(RefundTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        VoidAuthTransactionRes VoidAuthTransaction(VoidAuthTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantSettlementRes FetchMerchantSettlement(FetchMerchantSettlementReq request);

        /// <summary>
        /// This operation shares FetchMerchantSettlementReq and FetchMerchantSettlementRes with
        /// FetchMerchantSettlement above. Only the path and the implementing method differ.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantSettlementRes FetchMerchantSettlementLibya(FetchMerchantSettlementReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ManualSettlementRes ManualSettlement(ManualSettlementReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchFeesRes FetchFees(FetchFeesReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UpdateFeesRes UpdateFees(UpdateFeesReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBillingReportRes FetchBillingReport(FetchBillingReportReq request);

        /// <summary>
        /// The path is MerchantSVAWithdrawal, while the messages are MerchantWithdrawalAMSReq and
        /// MerchantWithdrawalAMSRes. AMSTransactionSearch, WithdrawalHistorySearch and
        /// FetchMerchantAvailableWithdrawalBalance follow the same pattern, so look up routes by
        /// method name rather than by message type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MerchantWithdrawalAMSRes MerchantSVAWithdrawal(MerchantWithdrawalAMSReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantBalanceRes FetchMerchantBalance(FetchMerchantBalanceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchAMSTransactionRes AMSTransactionSearch(SearchAMSTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchTransferAfterDeliveryTransactionRes SearchTransferAfterDeliveryTransaction(SearchTransferAfterDeliveryTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        MerchantsAvailableWithdrawalBalanceRes FetchMerchantAvailableWithdrawalBalance(MerchantsAvailableWithdrawalBalanceReq request);

        /// <summary>
        /// BulkMerchantSVAWithdrawal takes a single BulkMerchantWithdrawalAMSReq. Because the Bare
        /// body style allows only one body parameter, every item of a bulk call must be carried
        /// inside that one object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        BulkMerchantWithdrawalAMSRes BulkMerchantSVAWithdrawal(BulkMerchantWithdrawalAMSReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchAggAMSTransactionRes AggAMSTransactionSearch(SearchAggAMSTransactionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchWithdrawalHistoryRes WithdrawalHistorySearch(SearchWithdrawalHistoryReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchWithdrawalHistoryDetailsRes WithdrawalHistoryDetailsSearch(SearchWithdrawalHistoryDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AggMerchantWithdrawalRes AggMerchantWithdrawal(AggMerchantWithdrawalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DebitCreditTransactionRes DebitCreditTransaction(DebitCreditTransactionReq request);

        /// <summary>
        /// LogSendEmail and FetchLogSendEmail are a separate write and read pair. The contract
        /// keeps nothing between the two calls.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LogSendEmailRes LogSendEmail(LogSendEmailReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchLogSendEmailRes FetchLogSendEmail(FetchLogSendEmailReq request);

        /// <summary>
        /// The method is SendTransactionReceipt with a capital T, while its messages are
        /// SendtransactionReceiptReq and SendtransactionReceiptRes. The path follows the method's
        /// spelling, and the type names must be kept exactly as written wherever they are
        /// referenced.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendtransactionReceiptRes SendTransactionReceipt(SendtransactionReceiptReq request);

        /// <summary>
        /// The bulk dispute operations follow the same master, details, validate and save split as
        /// the bulk terminal operations in ITerminal, each with its own message pair.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkDisputeMasterRes SearchBulkDisputeMaster(SearchBulkDisputeMasterReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkDisputeDetailsRes SearchBulkDisputeDetails(SearchBulkDisputeDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateBulkDisputeRes ValidateBulkDispute(ValidateBulkDisputeReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkDisputeRes SaveBulkDispute(SaveBulkDisputeReq request);

        /// <summary>
        /// The method name has Transactions in the plural, while its message types use Transaction
        /// in the singular. Clients must post to the plural form.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMomoPayRefundTransactionDetailsRes FetchMomoPayRefundTransactionsDetails(FetchMomoPayRefundTransactionDetailsReq request);
    }
}
