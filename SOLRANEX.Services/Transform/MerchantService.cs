/*
 * Serves as one entry point for merchant work: merchant records, branches, batches, terminals,
 * pay-link orders, wallet and code lookups, bulk upload groups, balances, and several mVisa and
 * Tahweel transactions. Every public method passes its request to ExecuteOperation, naming the
 * operation class, request type and response type as generic arguments, and returns the result
 * untouched. The class holds no fields, so calls share no state here and can arrive in any order.
 * Any sequencing, such as a bulk validate before a bulk save, is left to the caller and the
 * operation classes.
 */
using SOLRANEX.Services;
using SOLRANEX.Services.Interfaces.Transform;
using Common.Message.MerchantMessages;

using SOLRANEX.MerchantManagement;
using SOLRANEX.MerchantManagement.Invoice;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using SOLRANEX.TahweelManagement;
using Framework.MerchantManagement;
using SOLRANEX.mVisaManagement;

namespace SOLRANEX.Services.Transform
{
    /// <summary>
    /// The operation is chosen only by the first type argument. Swapping in a wrong operation class
    /// with compatible request and response types would still compile, so check that argument
    /// whenever a method is copied or renamed.
    /// </summary>
    public class MerchantService : SOLRANEXTransformServiceBase, IMerchant
    {

        #region IMerchant Members

        public SearchMerchantRes Search(SearchMerchantReq request)
        {
            return ExecuteOperation<SearchMerchant, SearchMerchantReq, SearchMerchantRes>(request);
        }

        /// <summary>
        /// SearchGrid takes the same SearchMerchantReq as Search but runs SearchMerchantGrid and
        /// returns SearchMerchantGridRes, so one request shape can feed either result shape.
        /// </summary>
        public SearchMerchantGridRes SearchGrid(SearchMerchantReq request)
        {
            return ExecuteOperation<SearchMerchantGrid, SearchMerchantReq, SearchMerchantGridRes>(request);
        }

        public FetchMerchantRes Fetch(FetchMerchantReq request)
        {
            return ExecuteOperation<FetchMerchant, FetchMerchantReq, FetchMerchantRes>(request);
        }

        public SaveMerchantRes Save(SaveMerchantReq request)
        {
            return ExecuteOperation<SaveMerchant, SaveMerchantReq, SaveMerchantRes>(request);
        }

        public FetchAllMerchantRes FetchAll(FetchAllMerchantReq request)
        {
            return ExecuteOperation<FetchAllMerchant, FetchAllMerchantReq, FetchAllMerchantRes>(request);
        }

        /// <summary>
        /// FetchAllCustom reuses FetchAllMerchantReq; only the operation class,
        /// FetchAllCustomMerchant, and the response type differ from FetchAll.
        /// </summary>
        public FetchAllCustomMerchantRes FetchAllCustom(FetchAllMerchantReq request)
        {
            return ExecuteOperation<FetchAllCustomMerchant, FetchAllMerchantReq, FetchAllCustomMerchantRes>(request);
        }

        /// <summary>
        /// Takes the single-merchant FetchMerchantReq yet returns the list-style
        /// FetchAllMerchantRes; whatever identifies the aggregator must be carried by
        /// FetchMerchantReq, as no other input reaches the operation.
        /// </summary>
        public FetchAllMerchantRes FetchAllMerchantByAggregatorId(FetchMerchantReq request)
        {
            return ExecuteOperation<FetchAllMerchantByAggregatorId, FetchMerchantReq, FetchAllMerchantRes>(request);
        }

        /// <summary>
        /// Fetch, FetchAllMerchantByAggregatorId and FetchChildMerchant all take FetchMerchantReq,
        /// so a change to that request type affects all three operations.
        /// </summary>
        public FetchChildMerchantRes FetchChildMerchant(FetchMerchantReq request)
        {
            return ExecuteOperation<FetchChildMerchant, FetchMerchantReq, FetchChildMerchantRes>(request);
        }

        public ValidateMerchantIdRes ValidateMerchantId(ValidateMerchantIdReq request)
        {
            return ExecuteOperation<ValidateMerchantId, ValidateMerchantIdReq, ValidateMerchantIdRes>(request);
        }




        /// <summary>
        /// The method name FetchTerminals differs from its operation class FetchAllTerminals;
        /// search by the class name when tracing this call.
        /// </summary>
        public FetchAllMerchantTerminalRes FetchTerminals(FetchAllMerchantTerminalReq request)
        {
            return ExecuteOperation<FetchAllTerminals, FetchAllMerchantTerminalReq, FetchAllMerchantTerminalRes>(request);
        }

        public FetchAssignedMerchantTerminalRes FetchAssignedTerminals(FetchAssignedMerchantTerminalReq request)
        {
            return ExecuteOperation<FetchAssignedMerchantTerminals, FetchAssignedMerchantTerminalReq, FetchAssignedMerchantTerminalRes>(request);
        }

        /// <summary>
        /// The branch and batch methods that follow each map one-to-one to an operation class of
        /// the same name, with fetch, fetch-all, save and search variants.
        /// </summary>
        public FetchMerchantBranchRes FetchMerchantBranch(FetchMerchantBranchReq request)
        {
            return ExecuteOperation<FetchMerchantBranch, FetchMerchantBranchReq, FetchMerchantBranchRes>(request);
        }

        public FetchMerchantBatchRes FetchMerchantBatch(FetchMerchantBatchReq request)
        {
            return ExecuteOperation<FetchMerchantBatch, FetchMerchantBatchReq, FetchMerchantBatchRes>(request);
        }

        public FetchAllMerchantBranchRes FetchAllMerchantBranch(FetchAllMerchantBranchReq request)
        {
            return ExecuteOperation<FetchAllMerchantBranch, FetchAllMerchantBranchReq, FetchAllMerchantBranchRes>(request);
        }

        public SaveMerchantBranchRes SaveMerchantBranch(SaveMerchantBranchReq request)
        {
            return ExecuteOperation<SaveMerchantBranch, SaveMerchantBranchReq, SaveMerchantBranchRes>(request);
        }

        public SaveMerchantBatchRes SaveMerchantBatch(SaveMerchantBatchReq request)
        {
            return ExecuteOperation<SaveMerchantBatch, SaveMerchantBatchReq, SaveMerchantBatchRes>(request);
        }

        public SearchMerchantBranchRes SearchMerchantBranch(SearchMerchantBranchReq request)
        {
            return ExecuteOperation<SearchMerchantBranch, SearchMerchantBranchReq, SearchMerchantBranchRes>(request);
        }

        /// <summary>
        /// The request and response types are spelled SearchMerchantBatchsReq and
        /// SearchMerchantBatchsRes, while the method and operation are SearchMerchantBatch; keep
        /// the exact spellings when referencing them.
        /// </summary>
        public SearchMerchantBatchsRes SearchMerchantBatch(SearchMerchantBatchsReq request)
        {
            return ExecuteOperation<SearchMerchantBatch, SearchMerchantBatchsReq, SearchMerchantBatchsRes>(request);
        }
       
        /// <summary>
        /// SavePayLinkOrder, SavePayLinkOrderDocument and SearchPayLinkOrder form the pay-link
        /// order group, each routed to a same-named operation.
        /// </summary>
        public SavePayLinkOrderRes SavePayLinkOrder(SavePayLinkOrderReq request)
        {
            return ExecuteOperation<SavePayLinkOrder, SavePayLinkOrderReq, SavePayLinkOrderRes>(request);
        }

        public SavePayLinkOrderDocumentRes SavePayLinkOrderDocument(SavePayLinkOrderDocumentReq request)
        {
            return ExecuteOperation<SavePayLinkOrderDocument, SavePayLinkOrderDocumentReq, SavePayLinkOrderDocumentRes>(request);
        }

        public SearchPayLinkOrderRes SearchPayLinkOrder(SearchPayLinkOrderReq request)
        {
            return ExecuteOperation<SearchPayLinkOrder, SearchPayLinkOrderReq, SearchPayLinkOrderRes>(request);
        }

        /// <summary>
        /// OrderPaymentTransaction is exposed under a different name from its operation,
        /// SearchPayLinkOrderPayment, whose name its request and response types follow.
        /// </summary>
        public SearchPayLinkOrderPaymentRes OrderPaymentTransaction(SearchPayLinkOrderPaymentReq request)
        {
            return ExecuteOperation<SearchPayLinkOrderPayment, SearchPayLinkOrderPaymentReq, SearchPayLinkOrderPaymentRes>(request);
        }

        public GetBraroNiaCodeRes GetBraroNiaCode(GetBraroNiaCodeReq request)
        {
            return ExecuteOperation<GetBraroNiaCode, GetBraroNiaCodeReq, GetBraroNiaCodeRes>(request);
        }

        /// <summary>
        /// GetAllBraroNiaCode is driven by GetParentChildWalletReq, the same request type
        /// GetParentChildWallet takes, not by a request type of its own.
        /// </summary>
        public GetAllBraroNiaCodeRes GetAllBraroNiaCode(GetParentChildWalletReq request)
        {
            return ExecuteOperation<GetAllBraroNiaCode, GetParentChildWalletReq, GetAllBraroNiaCodeRes>(request);
        }

        /// <summary>
        /// GetNewMerchantId and CheckWalletNumber follow the same pattern, each with its own
        /// request, response and operation types.
        /// </summary>
        public GetNewMerchantIdRes GetNewMerchantId(GetNewMerchantIdReq request)
        {
            return ExecuteOperation<GetNewMerchantId, GetNewMerchantIdReq, GetNewMerchantIdRes>(request);
        }

        public CheckWalletNumberRes CheckWalletNumber(CheckWalletNumberReq request)
        {
            return ExecuteOperation<CheckWalletNumber, CheckWalletNumberReq, CheckWalletNumberRes>(request);
        }

        /// <summary>
        /// The operation type is written with its namespace, Framework.Core, so it binds to that
        /// class whatever the using directives import. The other fully qualified type arguments
        /// below work the same way.
        /// </summary>
        public MVisaBinMerchantRes MVisaBinMerchant(MVisaBinMerchantReq request)
        {
            return ExecuteOperation<Framework.Core.MVisaBinMerchant, MVisaBinMerchantReq, MVisaBinMerchantRes>(request);
        }

        /// <summary>
        /// The Tahweel request and response types are fully qualified from
        /// Common.Message.TahweelMessages, which has no using directive here. The operation class
        /// UnregisterMobileService is resolved through the imported namespaces.
        /// </summary>
        public Common.Message.TahweelMessages.UnregisterMobileRes UnRegisterMobile(Common.Message.TahweelMessages.UnregisterMobileReq request)
        {
            return ExecuteOperation<UnregisterMobileService, Common.Message.TahweelMessages.UnregisterMobileReq, Common.Message.TahweelMessages.UnregisterMobileRes>(request);
        }

        public Common.Message.TahweelMessages.ForceAdviceRes ForceAdvice(Common.Message.TahweelMessages.ForceAdviceReq request)
        {
            return ExecuteOperation<ForceAdviceService, Common.Message.TahweelMessages.ForceAdviceReq, Common.Message.TahweelMessages.ForceAdviceRes>(request);
        }

        /// <summary>
        /// The request comes from mVisaMessages and the response from EBCMessages, so both are
        /// spelled out in full; P2MRefundService links them.
        /// </summary>
        public Common.Message.EBCMessages.P2MRefundmVisaRes P2MRefundmVisa(Common.Message.mVisaMessages.P2MRefundmVisaReq request)
        {
            return ExecuteOperation<P2MRefundService, Common.Message.mVisaMessages.P2MRefundmVisaReq, Common.Message.EBCMessages.P2MRefundmVisaRes>(request);
        }

        /// <summary>
        /// The operation is named in full as SOLRANEX.MerchantManagement.mVisaAccount, which makes
        /// the type argument unambiguous next to this method of the same name.
        /// </summary>
        public mVisaAccountRes mVisaAccount(mVisaAccountReq request)
        {
            return ExecuteOperation<SOLRANEX.MerchantManagement.mVisaAccount, mVisaAccountReq, mVisaAccountRes>(request);
        }

        /// <summary>
        /// Deposit, like UnRegisterMobile and ForceAdvice, uses fully qualified TahweelMessages
        /// request and response types.
        /// </summary>
        public Common.Message.TahweelMessages.DepositRes Deposit(Common.Message.TahweelMessages.DepositReq request)
        {
            return ExecuteOperation<DepositService, Common.Message.TahweelMessages.DepositReq, Common.Message.TahweelMessages.DepositRes>(request);
        }

        public GetParentChildWalletRes GetParentChildWallet(GetParentChildWalletReq request)
        {
            return ExecuteOperation<GetParentChildWallet, GetParentChildWalletReq, GetParentChildWalletRes>(request);
        }

        public FetchMerchantMDRTemplateRes FetchMerchantMDRTemplate(FetchMerchantMDRTemplateReq request)
        {
            return ExecuteOperation<FetchMerchantMDRTemplate, FetchMerchantMDRTemplateReq, FetchMerchantMDRTemplateRes>(request);
        }


        /// <summary>
        /// GetOrderDetails uses Request and Response suffixes instead of the Req and Res pattern
        /// used elsewhere in this class.
        /// </summary>
        public GetOrderDetailsResponse GetOrderDetails(GetOrderDetailsRequest request)
        {
            return ExecuteOperation<GetOrderDetailsService, GetOrderDetailsRequest, GetOrderDetailsResponse>(request);
        }


        /// <summary>
        /// The bulk R2P group is ValidateBulkR2P, SearchBulkR2PMaster, SearchBulkR2PDetails,
        /// SaveBulkR2P and StopSaveBulkR2P, each mapped to a same-named operation. The bulk
        /// merchant and bulk refund groups below repeat that set of five.
        /// </summary>
        public ValidateBulkR2PRes ValidateBulkR2P(ValidateBulkR2PReq request)
        {
            return ExecuteOperation<ValidateBulkR2P, ValidateBulkR2PReq, ValidateBulkR2PRes>(request);
        }

        public SearchBulkR2PMasterRes SearchBulkR2PMaster(SearchBulkR2PMasterReq request)
        {
            return ExecuteOperation<SearchBulkR2PMaster, SearchBulkR2PMasterReq, SearchBulkR2PMasterRes>(request);
        }

        public SearchBulkR2PDetailsRes SearchBulkR2PDetails(SearchBulkR2PDetailsReq request)
        {
            return ExecuteOperation<SearchBulkR2PDetails, SearchBulkR2PDetailsReq, SearchBulkR2PDetailsRes>(request);
        }

        public SaveBulkR2PRes SaveBulkR2P(SaveBulkR2PReq request)
        {
            return ExecuteOperation<SaveBulkR2P, SaveBulkR2PReq, SaveBulkR2PRes>(request);
        }

        /// <summary>
        /// SendR2P, unlike the bulk R2P calls, routes to an operation class with a Service suffix,
        /// SendR2PService.
        /// </summary>
        public SendR2PRes SendR2P(SendR2PReq request)
        {
            return ExecuteOperation<SendR2PService, SendR2PReq, SendR2PRes>(request);
        }
        public ValidateBulkMerchantRes ValidateBulkMerchant(ValidateBulkMerchantReq request)
        {
            return ExecuteOperation<ValidateBulkMerchant, ValidateBulkMerchantReq, ValidateBulkMerchantRes>(request);
        }

        public SearchBulkMerchantMasterRes SearchBulkMerchantMaster(SearchBulkMerchantMasterReq request)
        {
            return ExecuteOperation<SearchBulkMerchantMaster, SearchBulkMerchantMasterReq, SearchBulkMerchantMasterRes>(request);
        }

        public SearchBulkMerchantDetailsRes SearchBulkMerchantDetails(SearchBulkMerchantDetailsReq request)
        {
            return ExecuteOperation<SearchBulkMerchantDetails, SearchBulkMerchantDetailsReq, SearchBulkMerchantDetailsRes>(request);
        }

        public SaveBulkMerchantRes SaveBulkMerchant(SaveBulkMerchantReq request)
        {
            return ExecuteOperation<SaveBulkMerchant, SaveBulkMerchantReq, SaveBulkMerchantRes>(request);
        }

        /// <summary>
        /// The method and operation names end in Exceptional, while the request and response types
        /// use Exception.
        /// </summary>
        public GetMerchantMDRAndExceptionRes GetMerchantMDRAndExceptional(GetMerchantMDRAndExceptionReq request)
        {
            return ExecuteOperation<GetMerchantMDRAndExceptional, GetMerchantMDRAndExceptionReq, GetMerchantMDRAndExceptionRes>(request);
        }
        public GetMerchantExceptionalRes GetMerchantExceptional(GetMerchantExceptionalReq request)
        {
            return ExecuteOperation<GetMerchantExceptional, GetMerchantExceptionalReq, GetMerchantExceptionalRes>(request);
        }
        /// <summary>
        /// GetMerchantMDRData accepts and returns the same types as GetMerchantExceptional and
        /// differs only in its operation class. Callers tell the two apart only by which method
        /// they call.
        /// </summary>
        public GetMerchantExceptionalRes GetMerchantMDRData(GetMerchantExceptionalReq request)
        {
            return ExecuteOperation<GetMerchantMDRData, GetMerchantExceptionalReq, GetMerchantExceptionalRes>(request);
        }

        /// <summary>
        /// StopSaveBulkMerchant belongs to the bulk merchant group above.
        /// </summary>
        public StopSaveBulkMerchantRes StopSaveBulkMerchant(StopSaveBulkMerchantReq request)
        {
            return ExecuteOperation<StopSaveBulkMerchant, StopSaveBulkMerchantReq, StopSaveBulkMerchantRes>(request);
        }

        public StopSaveBulkR2PRes StopSaveBulkR2P(StopSaveBulkR2PReq request)
        {
            return ExecuteOperation<StopSaveBulkR2P, StopSaveBulkR2PReq, StopSaveBulkR2PRes>(request);
        }

        /// <summary>
        /// The bulk order upload operations name the Invoice namespace in full.
        /// </summary>
        public SaveBulkOrderUploadFileRes SaveBulkOrderUploadFile(SaveBulkOrderUploadFileReq request)
        {
            return ExecuteOperation<SOLRANEX.MerchantManagement.Invoice.SaveBulkOrderUploadFile, SaveBulkOrderUploadFileReq, SaveBulkOrderUploadFileRes>(request);
        }

        public SearchBulkOrderUploadFileRes SearchBulkOrderUploadFile(SearchBulkOrderUploadFileReq request)
        {
            return ExecuteOperation<SOLRANEX.MerchantManagement.Invoice.SearchBulkOrderUploadFile, SearchBulkOrderUploadFileReq, SearchBulkOrderUploadFileRes>(request);
        }

        /// <summary>
        /// The fetch variant maps to GetBulkOrderUpload rather than to a class named after the
        /// method.
        /// </summary>
        public FetchBulkOrderUploadFileRes FetchBulkOrderUploadFile(FetchBulkOrderUploadFileReq request)
        {
            return ExecuteOperation<GetBulkOrderUpload, FetchBulkOrderUploadFileReq, FetchBulkOrderUploadFileRes>(request);
        }
        public ResendOrderNotificationRes ResendOrderNotification(ResendOrderNotificationReq request)
        {
            return ExecuteOperation<ResendOrderNotification, ResendOrderNotificationReq, ResendOrderNotificationRes>(request);
        }







        /// <summary>
        /// The bulk refund group repeats the five-operation set: validate, search master, search
        /// details, save and stop save.
        /// </summary>
        public ValidateBulkRefundRes ValidateBulkRefund(ValidateBulkRefundReq request)
        {
            return ExecuteOperation<ValidateBulkRefund, ValidateBulkRefundReq, ValidateBulkRefundRes>(request);
        }

        public SearchBulkRefundMasterRes SearchBulkRefundMaster(SearchBulkRefundMasterReq request)
        {
            return ExecuteOperation<SearchBulkRefundMaster, SearchBulkRefundMasterReq, SearchBulkRefundMasterRes>(request);
        }

        public SearchBulkRefundDetailsRes SearchBulkRefundDetails(SearchBulkRefundDetailsReq request)
        {
            return ExecuteOperation<SearchBulkRefundDetails, SearchBulkRefundDetailsReq, SearchBulkRefundDetailsRes>(request);
        }

        public SaveBulkRefundRes SaveBulkRefund(SaveBulkRefundReq request)
        {
            return ExecuteOperation<SaveBulkRefund, SaveBulkRefundReq, SaveBulkRefundRes>(request);
        }

        public StopSaveBulkRefundRes StopSaveBulkRefund(StopSaveBulkRefundReq request)
        {
            return ExecuteOperation<StopSaveBulkRefund, StopSaveBulkRefundReq, StopSaveBulkRefundRes>(request);
        }

        public SearchMerchantBalanceRes SearchMerchantBalance(SearchMerchantBalanceReq request)
        {
            return ExecuteOperation<SearchMerchantBalance, SearchMerchantBalanceReq, SearchMerchantBalanceRes>(request);
        }
        /// <summary>
        /// SearchMerchantNegativeBalance has its own request, response and operation types rather
        /// than sharing SearchMerchantBalanceReq.
        /// </summary>
        public SearchMerchantNegativeBalanceRes SearchMerchantNegativeBalance(SearchMerchantNegativeBalanceReq request)
        {
            return ExecuteOperation<SearchMerchantNegativeBalance, SearchMerchantNegativeBalanceReq, SearchMerchantNegativeBalanceRes>(request);
         }
        #endregion
    }
}
