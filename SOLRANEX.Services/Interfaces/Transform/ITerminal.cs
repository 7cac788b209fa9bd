/*
 * Declares the JSON-over-HTTP contract for terminal, inventory terminal, SIM card, paper roll,
 * configuration profile, terminal file, template and bulk terminal operations. A WCF service class
 * implements ITerminal, and when it is exposed through a web HTTP endpoint, each POST whose path
 * ends in a method name is routed to that method. The bare JSON body is deserialized into the
 * declared request type, and the returned object is serialized as the bare response. The interface
 * defines only this wire contract and keeps no state, so any order between calls, such as within
 * the bulk terminal set, is left to the implementation.
 */
using Common.Message.TerminalMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    /// <summary>
    /// With no Name or Namespace argument, the contract takes its name from the interface, so
    /// renaming ITerminal changes the contract name published in service metadata.
    /// </summary>
    [ServiceContract]
    public interface ITerminal
    {
        /// <summary>
        /// No UriTemplate is set, so the operation answers at the endpoint address plus its method
        /// name, here FetchAll. Renaming a method therefore changes the URL that clients post to.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllTerminalRes FetchAll(FetchAllTerminalReq request);

        /// <summary>
        /// Fetch shares FetchTerminalReq and FetchTerminalRes with FetchWebTerminalByQRNode further
        /// down. Changing either message type changes the JSON of both operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchTerminalRes Fetch(FetchTerminalReq request);

        /// <summary>
        /// With the Bare body style, the request body is exactly the serialized SaveTerminalReq,
        /// with no wrapper object named after the parameter, and the reply is the SaveTerminalRes
        /// itself. Bare also limits each operation to one body parameter, and WCF rejects the
        /// contract when the endpoint opens if a second one is added.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveTerminalRes SaveTerminal(SaveTerminalReq request);

        /// <summary>
        /// The inventory terminal operations, from FetchAllInventoryTerminal through
        /// SaveBulkInventoryTerminal, use message pairs separate from those of the plain terminal
        /// operations. The two sets can therefore change shape independently.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllInventoryTerminalRes FetchAllInventoryTerminal(FetchAllInventoryTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchInventoryTerminalRes FetchInventoryTerminal(FetchInventoryTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchInventoryTerminalRes SearchInventoryTerminal(SearchInventoryTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveInventoryTerminalRes SaveInventoryTerminal(SaveInventoryTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchInventoryTerminalHistoryRes SearchInventoryTerminalHistory(SearchInventoryTerminalHistoryReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkInventoryTerminalRes SaveBulkInventoryTerminal(SaveBulkInventoryTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchTerminalRes SearchTerminal(SearchTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DeployTerminalRes DeployTerminal(DeployTerminalReq request);

        /// <summary>
        /// These InventorySimCard operations spell out their message types in full because the
        /// nested namespace is not imported. A using directive for Common.Message.TerminalMessages
        /// does not bring in types from its nested namespaces.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.TerminalMessages.InventorySimCard.FetchInventorySimCardRes FetchInventorySimCard(Common.Message.TerminalMessages.InventorySimCard.FetchInventorySimCardReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.TerminalMessages.InventorySimCard.FetchAllInventorySimCardRes FetchAllInventorySimCard(Common.Message.TerminalMessages.InventorySimCard.FetchAllInventorySimCardReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.TerminalMessages.InventorySimCard.SaveInventorySimCardRes SaveInventorySimCard(Common.Message.TerminalMessages.InventorySimCard.SaveInventorySimCardReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Common.Message.TerminalMessages.InventorySimCard.SearchInventorySimCardRes SearchInventorySimCard(Common.Message.TerminalMessages.InventorySimCard.SearchInventorySimCardReq request);

        /// <summary>
        /// BuildConfigurationProfile and SaveConfigurationProfile are independent operations on the
        /// wire. Nothing in the contract makes a client call one before the other.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        BuildConfigurationProfileRes BuildConfigurationProfile(BuildConfigurationProfileReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveConfigurationProfileRes SaveConfigurationProfile(SaveConfigurationProfileReq request);

        /// <summary>
        /// The paper roll operations follow the first five inventory terminal operations: fetch
        /// one, fetch all, save, search and search history, each with its own message pair.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchInventoryPaperRollRes FetchInventoryPaperRoll(FetchInventoryPaperRollReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllInventoryPaperRollRes FetchAllInventoryPaperRoll(FetchAllInventoryPaperRollReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveInventoryPaperRollRes SaveInventoryPaperRoll(SaveInventoryPaperRollReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchInventoryPaperRollRes SearchInventoryPaperRoll(SearchInventoryPaperRollReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchInventoryPaperRollHistoryRes SearchInventoryPaperRollHistory(SearchInventoryPaperRollHistoryReq request);

        /// <summary>
        /// SaveTerminalFile and FetchTerminalFile declare no stream parameter, so whatever file
        /// content they handle must travel inside the JSON request and response objects.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveTerminalFileRes SaveTerminalFile(SaveTerminalFileReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchTerminalFileRes FetchTerminalFile(FetchTerminalFileReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchConfigHistoryRes SearchConfigHistory(SearchConfigHistoryReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchTerminalTemplateRes SearchTerminalTemplate(SearchTerminalTemplateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveTerminalTemplateRes SaveTerminalTemplate(SaveTerminalTemplateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchTerminalTemplateRes FetchTerminalTemplate(FetchTerminalTemplateReq request);

        /// <summary>
        /// AssignTerminalsToTemplate takes a single AssignTerminalsToTemplateReq, so how many
        /// terminals one call can carry is set by that type, not by the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AssignTerminalsToTemplateRes AssignTerminalsToTemplate(AssignTerminalsToTemplateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchUpdateTerminalStateRes SearchUpdateTerminalState(SearchUpdateTerminalStateReq request);

        /// <summary>
        /// Clients post to the method name NewTerminalIdInventoryItemsInventoryTerminal, even
        /// though its message types are NewTerminalIdReq and NewTerminalIdRes. Routes follow method
        /// names, not message names.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        NewTerminalIdRes NewTerminalIdInventoryItemsInventoryTerminal(NewTerminalIdReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchTerminalTypeRes FetchTerminalType(FetchTerminalTypeReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllTerminalTypeRes FetchAllTerminalType(FetchAllTerminalTypeReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateAcquirerTerminalIdRes ValidateAcquirerTerminalId(ValidateAcquirerTerminalIdReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkTerminalMasterRes SearchBulkTerminalMaster(SearchBulkTerminalMasterReq request);

        /// <summary>
        /// This operation reuses the request and response types of Fetch, so it accepts the same
        /// JSON shape. It is still reached at its own path and handled by its own implementing
        /// method.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchTerminalRes FetchWebTerminalByQRNode(FetchTerminalReq request);

        /// <summary>
        /// StopSaveBulkTerminal, ValidateBulkTerminal, FetchBulkTerminalDetails, SaveBulkTerminal
        /// and SearchBulkTerminalDetails, together with SearchBulkTerminalMaster above, make up the
        /// bulk terminal set. The contract enforces no order among them, so any sequence of calls
        /// between them is up to clients and the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StopSaveBulkTerminalRes StopSaveBulkTerminal(StopSaveBulkTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateBulkTerminalRes ValidateBulkTerminal(ValidateBulkTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBulkTerminalDetailsRes FetchBulkTerminalDetails(FetchBulkTerminalDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkTerminalRes SaveBulkTerminal(SaveBulkTerminalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkTerminalDetailsRes SearchBulkTerminalDetails(SearchBulkTerminalDetailsReq request);
    }
}
