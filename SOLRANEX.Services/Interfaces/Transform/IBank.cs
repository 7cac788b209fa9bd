/*
 * Defines the largest of these WCF web contracts: twenty-seven JSON POST operations covering
 * banks, transaction routes, installment BINs, MDR templates, email templates, and bank groups
 * with their codes, accounts and data. Its message types are drawn from the four message
 * namespaces imported here. Each operation takes a single bare JSON request and returns a single
 * bare JSON response. Deletion is exposed only for transaction routes and installment BINs, and it
 * also goes through POST rather than HTTP DELETE.
 */
using Common.Message.BankMessages;
using Common.Message.GroupCategoryCodeMessages;
using Common.Message.InstallmentBinMessages;
using Common.Message.TransactionRouteMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    /// <summary>
    /// All operations share one contract, so WCF needs each method name to be distinct. That name
    /// is also the URL segment, which is why Fetch and FetchTransactionRoute cannot both be called
    /// Fetch.
    /// </summary>
    [ServiceContract]
    public interface IBank
    {
        /// <summary>
        /// Fetch, FetchAll, Save and Search use the bank message types. How FetchAll differs from
        /// Fetch in filtering or size is set by FetchAllBankReq and the implementation, not by this
        /// declaration.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBankRes Fetch(FetchBankReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllBankRes FetchAll(FetchAllBankReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBankRes Save(SaveBankReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBankRes Search(SearchBankReq request);

        /// <summary>
        /// The transaction route group repeats the fetch, fetch-all, save and search set and adds a
        /// delete. Its URLs are the method names, for example .../FetchTransactionRoute.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchTransactionRouteRes FetchTransactionRoute(FetchTransactionRouteReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllTransactionRouteRes FetchAllTransactionRoute(FetchAllTransactionRouteReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveTransactionRouteRes SaveTransactionRoute(SaveTransactionRouteReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchTransactionRouteRes SearchTransactionRoute(SearchTransactionRouteReq request);

        /// <summary>
        /// Delete is sent as a POST with a JSON body like every other operation here. Clients that
        /// issue an HTTP DELETE to this path will not match it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DeleteTransactionRouteRes DeleteTransactionRoute(DeleteTransactionRouteReq request);

        /// <summary>
        /// Installment BINs have fetch, save, search and delete operations but, unlike banks and
        /// transaction routes, no fetch-all operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchInstallmentBinRes FetchInstallmentBin(FetchInstallmentBinReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveInstallmentBinRes SaveInstallmentBin(SaveInstallmentBinReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchInstallmentBinRes SearchInstallmentBin(SearchInstallmentBinReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DeleteInstallmentBinRes DeleteInstallmentBin(DeleteInstallmentBinReq request);

        /// <summary>
        /// The URL segment is FetchAllWithDtf, from the method name, even though the messages are
        /// named FetchAllBankWithDtfRequest and FetchAllBankWithDtfResponse. These two types use
        /// full Request and Response suffixes instead of the Req and Res used elsewhere.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllBankWithDtfResponse FetchAllWithDtf(FetchAllBankWithDtfRequest request);

        /// <summary>
        /// Five MDR operations follow: an exceptional fetch, plus fetch, save and search for bank
        /// MDR templates. FetchMDRTemplate takes its own request type, separate from
        /// FetchBankMDRTemplateReq.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBankMDRExceptionalRes FetchBankMDRExceptional(FetchBankMDRExceptionalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBankMDRTemplateRes FetchBankMDRTemplate(FetchBankMDRTemplateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBankMDRTemplateRes SaveBankMDRTemplate(SaveBankMDRTemplateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMDRTemplateRes FetchMDRTemplate(FetchMDRTemplateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBankMDRTemplateRes SearchBankMDRTemplate(SearchBankMDRTemplateReq request);

        /// <summary>
        /// FetchEmailTemplate is the only email template operation in this contract, and it has no
        /// matching save.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchEmailTemplateRes FetchEmailTemplate(FetchEmailTemplateReq request);

        /// <summary>
        /// From here to the end, groups, group codes and group accounts each get a fetch and a
        /// save. FetchGroupData has no save counterpart.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBankGroupsRes FetchBankGroups(FetchBankGroupsReq request);

        /// <summary>
        /// Clients post to .../SaveBankGroup, the method name, while the body and reply are
        /// SaveGroupReq and SaveGroupRes. The message type name never appears in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveGroupRes SaveBankGroup(SaveGroupReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchGroupCodesRes FetchGroupCodes(FetchGroupCodesReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveGroupCodesRes SaveGroupCodes(SaveGroupCodesReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveGroupAccountsRes SaveGroupAccounts(SaveGroupAccountsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchGroupAccountsRes FetchGroupAccounts(FetchGroupAccountsReq request);

        /// <summary>
        /// A new operation needs OperationContract to be exposed. It also needs the same WebInvoke
        /// settings to accept the same unwrapped JSON POST as the rest.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchGroupDataRes FetchGroupData(FetchGroupDataReq request);
    }
}
