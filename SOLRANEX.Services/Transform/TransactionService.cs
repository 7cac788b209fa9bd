/*
 * Exposes transaction, settlement, withdrawal, fee, receipt, e-mail log and bulk dispute
 * operations as thin wrappers. Each method hands its request straight to the inherited generic
 * ExecuteOperation, with the operation type as the first type argument, and returns that call's
 * result without checking or changing it. The class keeps no fields, so these wrappers share no
 * state and put no order on calls. From one wrapper to the next, only the operation type and the
 * message types differ.
 */
using SOLRANEX.Services.Interfaces.Transform;
using Framework.Definitions;
using SOLRANEX.TransactionManagement;
using Common.Message.TransactionMessages;
using Framework.Core;


namespace SOLRANEX.Services.Transform
{
    public class TransactionService : SOLRANEXTransformServiceBase, ITransaction
    {
        #region Transaction Operations
        public FetchTransactionRes Fetch(FetchTransactionReq request)
        {
            return this.ExecuteOperation<FetchTransaction, FetchTransactionReq, FetchTransactionRes>(request);
        }
        public FetchAllTransactionRes FetchAll(FetchAllTransactionReq request)
        {
            return this.ExecuteOperation<FetchAllTransaction, FetchAllTransactionReq, FetchAllTransactionRes>(request);
        }
        public GeoSearchTransactionRes GeoSearch(GeoSearchTransactionReq request)
        {
            return this.ExecuteOperation<GeoSearchTransaction, GeoSearchTransactionReq, GeoSearchTransactionRes>(request);
        }
        public SearchTransactionRes Search(SearchTransactionReq request)
        {
            return this.ExecuteOperation<SearchTransaction, SearchTransactionReq, SearchTransactionRes>(request);
        }
        public SearchTransactionGridRes SearchGrid(SearchTransactionReq request)
        {
            // Takes the same request type as Search but names a different operation type and
            // returns a grid response type, so any change to SearchTransactionReq reaches both
            // methods.
            return this.ExecuteOperation<SearchTransactionGrid, SearchTransactionReq, SearchTransactionGridRes>(request);
        }
        public FetchTransactionReceiptRes FetchReceipt(FetchTransactionReceiptReq request)
        {
            return this.ExecuteOperation<FetchTransactionReceipt, FetchTransactionReceiptReq, FetchTransactionReceiptRes>(request);
        }
        public SearchSettlementRes SearchSettlement(SearchSettlementReq request)
        {
            return this.ExecuteOperation<SearchSettlement, SearchSettlementReq, SearchSettlementRes>(request);
        }
        public FetchCustomerReceiptRes FetchCustomerReceipt(FetchCustomerReceiptReq request)
        {
            // The operation type is written with its full Framework.Core path. Without that
            // prefix, the using directives alone would decide which type named
            // FetchCustomerReceipt gets bound.
            return this.ExecuteOperation<Framework.Core.FetchCustomerReceipt, FetchCustomerReceiptReq, FetchCustomerReceiptRes>(request);
        }
        public FetchWalletSettlementRes FetchWalletSettlement(FetchWalletSettlementReq request)
        {
            return this.ExecuteOperation<FetchWalletSettlement, FetchWalletSettlementReq, FetchWalletSettlementRes>(request);
        }
        public GetTopMerchantRes GetTopMerchant(GetTopMerchantReq request)
        {
            return this.ExecuteOperation<GetTopMerchant, GetTopMerchantReq, GetTopMerchantRes>(request);
        }

        public SearchTerminalsLastTransactionRes SearchTerminalsLastTransaction(SearchTerminalsLastTransactionReq request)
        {
            return this.ExecuteOperation<SearchTerminalsLastTransaction, SearchTerminalsLastTransactionReq, SearchTerminalsLastTransactionRes>(request);
        }
        public RefundTransactionRes RefundTransaction (RefundTransactionReq request)
        {
            // RefundTransaction, CaptureTransaction and VoidAuthTransaction each bind to an
            // operation type of the same name as the method. The wrapper adds nothing, so no check
            // on amounts or on transaction state is made in this class.
            return this.ExecuteOperation<RefundTransaction, RefundTransactionReq, RefundTransactionRes>(request);
        }
        public CaptureTransactionRes CaptureTransaction(CaptureTransactionReq request)
        {
            return this.ExecuteOperation<CaptureTransaction, CaptureTransactionReq, CaptureTransactionRes>(request);
        }
        public VoidAuthTransactionRes VoidAuthTransaction(VoidAuthTransactionReq request)
        {
            return this.ExecuteOperation<VoidAuthTransaction, VoidAuthTransactionReq, VoidAuthTransactionRes>(request);
        }

        public FetchMerchantSettlementRes FetchMerchantSettlement(FetchMerchantSettlementReq request)
        {
            return this.ExecuteOperation<FetchMerchantSettlement, FetchMerchantSettlementReq, FetchMerchantSettlementRes>(request);
        }
        public FetchMerchantSettlementRes FetchMerchantSettlementLibya(FetchMerchantSettlementReq request)
        {
            // Shares both its request and response types with FetchMerchantSettlement and differs
            // only in the operation type. A caller chooses between the two by which method it
            // calls, not by anything in the request.
            return this.ExecuteOperation<FetchMerchantSettlementLibya, FetchMerchantSettlementReq, FetchMerchantSettlementRes>(request);
        }
        public ManualSettlementRes ManualSettlement(ManualSettlementReq request)
        {
            return this.ExecuteOperation<ManualSettlement, ManualSettlementReq, ManualSettlementRes>(request);
        }
        public FetchFeesRes FetchFees(FetchFeesReq request)
        {
            return this.ExecuteOperation<FetchFees, FetchFeesReq, FetchFeesRes>(request);
        }
        public UpdateFeesRes UpdateFees(UpdateFeesReq request)
        {
            return this.ExecuteOperation<UpdateFees, UpdateFeesReq, UpdateFeesRes>(request);
        }

        public FetchBillingReportRes FetchBillingReport(FetchBillingReportReq request)
        {
            return this.ExecuteOperation<FetchBillingReport, FetchBillingReportReq, FetchBillingReportRes>(request);
        }

        public MerchantWithdrawalAMSRes MerchantSVAWithdrawal(MerchantWithdrawalAMSReq request)
        {
            // The method and the operation type are named for an SVA withdrawal, while the
            // messages are the MerchantWithdrawalAMS pair, so trace it by either name.
            return this.ExecuteOperation<MerchantSVAWithdrawal, MerchantWithdrawalAMSReq, MerchantWithdrawalAMSRes>(request);
        }

        public FetchMerchantBalanceRes FetchMerchantBalance(FetchMerchantBalanceReq request)
        {
            return this.ExecuteOperation<FetchMerchantBalance, FetchMerchantBalanceReq, FetchMerchantBalanceRes>(request);
        }

        /// <summary>
        /// The method name puts AMS first, while the operation type is SearchAMSTransaction. The
        /// same reversed naming holds for AggAMSTransactionSearch, WithdrawalHistorySearch and
        /// WithdrawalHistoryDetailsSearch below.
        /// </summary>
        public SearchAMSTransactionRes AMSTransactionSearch(SearchAMSTransactionReq request)
        {
            return this.ExecuteOperation<SearchAMSTransaction, SearchAMSTransactionReq, SearchAMSTransactionRes>(request);
        }

        public SearchTransferAfterDeliveryTransactionRes SearchTransferAfterDeliveryTransaction(SearchTransferAfterDeliveryTransactionReq request)
        {
            return this.ExecuteOperation<SearchTransferAfterDeliveryTransaction, SearchTransferAfterDeliveryTransactionReq, SearchTransferAfterDeliveryTransactionRes>(request);
        }

        public MerchantsAvailableWithdrawalBalanceRes FetchMerchantAvailableWithdrawalBalance(MerchantsAvailableWithdrawalBalanceReq request)
        {
            // The operation type adds a Fetch prefix and a plural Merchants that the message types
            // lack, so its name cannot be derived from the method or message names.
            return this.ExecuteOperation<FetchMerchantsAvailableWithdrawalBalance, MerchantsAvailableWithdrawalBalanceReq, MerchantsAvailableWithdrawalBalanceRes>(request);
        }

        //ADD: Merchant Withdrawal Multiple
        public BulkMerchantWithdrawalAMSRes BulkMerchantSVAWithdrawal(BulkMerchantWithdrawalAMSReq request)
        {
            // Bulk counterpart of MerchantSVAWithdrawal, with its own BulkMerchantWithdrawalAMS
            // message pair. This wrapper does not split the request into single withdrawals; the
            // whole request goes to the operation type at once.
            return this.ExecuteOperation<BulkMerchantSVAWithdrawal, BulkMerchantWithdrawalAMSReq, BulkMerchantWithdrawalAMSRes>(request);
        }

        public SearchAggAMSTransactionRes AggAMSTransactionSearch(SearchAggAMSTransactionReq request)
        {
            return this.ExecuteOperation<SearchAggAMSTransaction, SearchAggAMSTransactionReq, SearchAggAMSTransactionRes>(request);
        }
        public SearchWithdrawalHistoryRes WithdrawalHistorySearch(SearchWithdrawalHistoryReq request)
        {
            return this.ExecuteOperation<SearchWithdrawalHistory, SearchWithdrawalHistoryReq, SearchWithdrawalHistoryRes>(request);
        }
        public SearchWithdrawalHistoryDetailsRes WithdrawalHistoryDetailsSearch(SearchWithdrawalHistoryDetailsReq request)
        {
            return this.ExecuteOperation<SearchWithdrawalHistoryDetails, SearchWithdrawalHistoryDetailsReq, SearchWithdrawalHistoryDetailsRes>(request);
        }
        public AggMerchantWithdrawalRes AggMerchantWithdrawal(AggMerchantWithdrawalReq request)
        {
            return this.ExecuteOperation<AggMerchantWithdrawal, AggMerchantWithdrawalReq, AggMerchantWithdrawalRes>(request);
        }

        public DebitCreditTransactionRes DebitCreditTransaction(DebitCreditTransactionReq request)
        {
            // The request goes through unchanged, and nothing here inspects it to choose between a
            // debit and a credit.
            return this.ExecuteOperation<DebitCreditTransaction, DebitCreditTransactionReq, DebitCreditTransactionRes>(request);
        }
        public LogSendEmailRes LogSendEmail(LogSendEmailReq request)
        {
            return this.ExecuteOperation<LogSendEmail, LogSendEmailReq, LogSendEmailRes>(request);
        }

        public FetchLogSendEmailRes FetchLogSendEmail(FetchLogSendEmailReq request)
        {
            return this.ExecuteOperation<FetchLogSendEmail, FetchLogSendEmailReq, FetchLogSendEmailRes>(request);
        }

        public SendtransactionReceiptRes SendTransactionReceipt(SendtransactionReceiptReq request)
        {
            // The operation type carries a Service suffix, and the message types spell
            // Sendtransaction with a lower-case t, so none of the three names matches the method
            // name exactly.
            return this.ExecuteOperation<SendTransactionReceiptService, SendtransactionReceiptReq, SendtransactionReceiptRes>(request);
        }
        public SearchBulkDisputeMasterRes SearchBulkDisputeMaster(SearchBulkDisputeMasterReq request)
        {
            return this.ExecuteOperation<SearchBulkDisputeMaster, SearchBulkDisputeMasterReq, SearchBulkDisputeMasterRes>(request);
        }
        public SearchBulkDisputeDetailsRes SearchBulkDisputeDetails(SearchBulkDisputeDetailsReq request)
        {
            return this.ExecuteOperation<SearchBulkDisputeDetails, SearchBulkDisputeDetailsReq, SearchBulkDisputeDetailsRes>(request);
        }

        /// <summary>
        /// ValidateBulkDispute and SaveBulkDispute are separate wrappers with separate messages.
        /// Nothing in this class makes a save depend on a prior validation, so if that order is
        /// needed it is not enforced here.
        /// </summary>
        public ValidateBulkDisputeRes ValidateBulkDispute(ValidateBulkDisputeReq request)
        {
            return this.ExecuteOperation<ValidateBulkDispute, ValidateBulkDisputeReq, ValidateBulkDisputeRes>(request);
        }

        public SaveBulkDisputeRes SaveBulkDispute(SaveBulkDisputeReq request)
        {
            return this.ExecuteOperation<SaveBulkDispute, SaveBulkDisputeReq, SaveBulkDisputeRes>(request);
        }

        public FetchMomoPayRefundTransactionDetailsRes FetchMomoPayRefundTransactionsDetails(FetchMomoPayRefundTransactionDetailsReq request)
        {
            // The method name uses the plural Transactions, as the operation type does, while its
            // message types use the singular Transaction.
            return this.ExecuteOperation<FetchMomoPayRefundTransactionsDetails, FetchMomoPayRefundTransactionDetailsReq, FetchMomoPayRefundTransactionDetailsRes>(request);
        }

        #endregion
    }
}
