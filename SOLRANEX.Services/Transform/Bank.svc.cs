/*
 * Exposes bank-related operations through one service class implementing IBank. Besides banks, it
 * covers transaction routes, installment BINs, MDR templates and exceptions, email templates, and
 * bank groups with their codes, accounts and data. Each method forwards its request unchanged to
 * the inherited generic ExecuteOperation, naming the operation class and the request and response
 * types, and returns that result directly. Operation classes come from the imported Bank,
 * TransactionRoute and GroupCategoryCode management namespaces. The service itself performs no
 * checks and keeps no state, so all validation and failure handling depend on ExecuteOperation and
 * the operation class.
 */
using Common.Message.BankMessages;
using Common.Message.GroupCategoryCodeMessages;
using Common.Message.InstallmentBinMessages;
using Common.Message.TransactionRouteMessages;
using SOLRANEX.BankManagement;
using SOLRANEX.GroupCategoryCodeManagement;
using SOLRANEX.Services.Interfaces.Transform;
using SOLRANEX.TransactionRouteManagement;
using System.Web;

namespace SOLRANEX.Services.Transform
{
    /// <summary>
    /// One class serves several entity families, so the same method name can belong to different
    /// families. Fetch, FetchAll, Save and Search here refer to banks only, and every other family
    /// uses explicitly prefixed names.
    /// </summary>
    public class BankService : SOLRANEXTransformServiceBase, IBank
    {
        public FetchBankRes Fetch(FetchBankReq request)
        {
            return ExecuteOperation<FetchBank, FetchBankReq, FetchBankRes>(request);
        }

        public FetchAllBankRes FetchAll(FetchAllBankReq request)
        {
            return ExecuteOperation<FetchAllBank, FetchAllBankReq, FetchAllBankRes>(request);
        }

        public SaveBankRes Save(SaveBankReq request)
        {
            return ExecuteOperation<SaveBank, SaveBankReq, SaveBankRes>(request);
        }

        public SearchBankRes Search(SearchBankReq request)
        {
            return ExecuteOperation<SearchBank, SearchBankReq, SearchBankRes>(request);
        }

        /// <summary>
        /// The transaction-route endpoints differ only in their type arguments. Each one picks its
        /// operation class from the TransactionRouteManagement import, and the results are returned
        /// without being wrapped or changed.
        /// </summary>
        public FetchTransactionRouteRes FetchTransactionRoute(FetchTransactionRouteReq request)
        {
            return ExecuteOperation<FetchTransactionRoute, FetchTransactionRouteReq, FetchTransactionRouteRes>(request);
        }

        public FetchAllTransactionRouteRes FetchAllTransactionRoute(FetchAllTransactionRouteReq request)
        {
            return ExecuteOperation<FetchAllTransactionRoute, FetchAllTransactionRouteReq, FetchAllTransactionRouteRes>(request);
        }

        public SaveTransactionRouteRes SaveTransactionRoute(SaveTransactionRouteReq request)
        {
            return ExecuteOperation<SaveTransactionRoute, SaveTransactionRouteReq, SaveTransactionRouteRes>(request);
        }

        public SearchTransactionRouteRes SearchTransactionRoute(SearchTransactionRouteReq request)
        {
            return ExecuteOperation<SearchTransactionRoute, SearchTransactionRouteReq, SearchTransactionRouteRes>(request);
        }
        /// <summary>
        /// Delete forwards exactly like the other calls. Any refusal or cascade, such as a missing
        /// route, is decided by the DeleteTransactionRoute operation and appears only in its
        /// response.
        /// </summary>
        public DeleteTransactionRouteRes DeleteTransactionRoute(DeleteTransactionRouteReq request)
        {
            return ExecuteOperation<DeleteTransactionRoute, DeleteTransactionRouteReq, DeleteTransactionRouteRes>(request);
        }

        /// <summary>
        /// The installment BIN endpoints take their message types from InstallmentBinMessages. Like
        /// the other groups, they support fetch, save, search and delete through four separate
        /// operation classes.
        /// </summary>
        public FetchInstallmentBinRes FetchInstallmentBin(FetchInstallmentBinReq request)
        {
            return ExecuteOperation<FetchInstallmentBin, FetchInstallmentBinReq, FetchInstallmentBinRes>(request);
        }
        public SaveInstallmentBinRes SaveInstallmentBin(SaveInstallmentBinReq request)
        {
            return ExecuteOperation<SaveInstallmentBin, SaveInstallmentBinReq, SaveInstallmentBinRes>(request);
        }
        public SearchInstallmentBinRes SearchInstallmentBin(SearchInstallmentBinReq request)
        {
            return ExecuteOperation<SearchInstallmentBin, SearchInstallmentBinReq, SearchInstallmentBinRes>(request);
        }
        public DeleteInstallmentBinRes DeleteInstallmentBin(DeleteInstallmentBinReq request)
        {
            return ExecuteOperation<DeleteInstallmentBin, DeleteInstallmentBinReq, DeleteInstallmentBinRes>(request);
        }

        /// <summary>
        /// This is the only endpoint whose message types end in Request/Response instead of
        /// Req/Res. Its operation class is the plural FetchAllBanksWithDtf, so keep these exact
        /// names when the interface or callers change.
        /// </summary>
        public FetchAllBankWithDtfResponse FetchAllWithDtf(FetchAllBankWithDtfRequest request)
        {
            return ExecuteOperation<FetchAllBanksWithDtf, FetchAllBankWithDtfRequest, FetchAllBankWithDtfResponse>(request);
        }

        /// <summary>
        /// The MDR endpoints are split across two kinds of operation: bank-specific ones
        /// (FetchBankMDRExceptional, FetchBankMDRTemplate, SaveBankMDRTemplate,
        /// SearchBankMDRTemplate) and FetchMDRTemplate, which has no Bank prefix.
        /// </summary>
        public FetchBankMDRExceptionalRes FetchBankMDRExceptional(FetchBankMDRExceptionalReq request)
        {
            return ExecuteOperation<FetchBankMDRExceptional, FetchBankMDRExceptionalReq, FetchBankMDRExceptionalRes>(request);
        }

        public FetchBankMDRTemplateRes FetchBankMDRTemplate(FetchBankMDRTemplateReq request)
        {
            return ExecuteOperation<FetchBankMDRTemplate, FetchBankMDRTemplateReq, FetchBankMDRTemplateRes>(request);

        }
        public SaveBankMDRTemplateRes SaveBankMDRTemplate(SaveBankMDRTemplateReq request)
        {
            return ExecuteOperation<SaveBankMDRTemplate, SaveBankMDRTemplateReq, SaveBankMDRTemplateRes>(request);
        }

        public FetchMDRTemplateRes FetchMDRTemplate(FetchMDRTemplateReq request)
        {
            return ExecuteOperation<FetchMDRTemplate, FetchMDRTemplateReq, FetchMDRTemplateRes>(request);
        }

        public SearchBankMDRTemplateRes SearchBankMDRTemplate(SearchBankMDRTemplateReq request)
        {
            return ExecuteOperation<SearchBankMDRTemplate, SearchBankMDRTemplateReq, SearchBankMDRTemplateRes>(request);
        }

        /// <summary>
        /// The email-template fetch shares this service but has no matching save or search endpoint
        /// in this class.
        /// </summary>
        public FetchEmailTemplateRes FetchEmailTemplate(FetchEmailTemplateReq request)
        {
            return ExecuteOperation<FetchEmailTemplate, FetchEmailTemplateReq, FetchEmailTemplateRes>(request);
        }

        #region BankGroup
        /// <summary>
        /// The group operations run classes such as FetchBankGroups and SaveGroup. Their message
        /// types come from the BankMessages or GroupCategoryCodeMessages imports.
        /// </summary>
        public FetchBankGroupsRes FetchBankGroups(FetchBankGroupsReq request)
        {
            return ExecuteOperation<FetchBankGroups, FetchBankGroupsReq, FetchBankGroupsRes>(request);
        }

        /// <summary>
        /// The method is named SaveBankGroup, but the operation and its messages use the shorter
        /// name SaveGroup/SaveGroupReq/SaveGroupRes.
        /// </summary>
        public SaveGroupRes SaveBankGroup(SaveGroupReq request)
        {
            return ExecuteOperation<SaveGroup, SaveGroupReq, SaveGroupRes>(request);
        }

        public FetchGroupCodesRes FetchGroupCodes(FetchGroupCodesReq request)
        {
            return ExecuteOperation<FetchGroupCodes, FetchGroupCodesReq, FetchGroupCodesRes>(request);
        }

        public SaveGroupCodesRes SaveGroupCodes(SaveGroupCodesReq request)
        {
            return ExecuteOperation<SaveGroupCodes, SaveGroupCodesReq, SaveGroupCodesRes>(request);
        }

        /// <summary>
        /// Accounts, codes and group data each have their own operation. Saving a group, its codes
        /// and its accounts are three separate calls, and nothing in this class runs them together.
        /// </summary>
        public SaveGroupAccountsRes SaveGroupAccounts(SaveGroupAccountsReq request)
        {
            return ExecuteOperation<SaveGroupAccounts, SaveGroupAccountsReq, SaveGroupAccountsRes>(request);
        }

        public FetchGroupAccountsRes FetchGroupAccounts(FetchGroupAccountsReq request)
        {
            return ExecuteOperation<FetchGroupAccounts, FetchGroupAccountsReq, FetchGroupAccountsRes>(request);
        }

        public FetchGroupDataRes FetchGroupData(FetchGroupDataReq request)
        {
            return ExecuteOperation<FetchGroupData, FetchGroupDataReq, FetchGroupDataRes>(request);
        }

        #endregion
    }
}
