/*
 * Exposes terminal, inventory terminal, SIM card, paper roll, configuration profile, terminal
 * file, template, terminal type and bulk terminal operations as service calls. Every method makes
 * one call to the inherited ExecuteOperation, naming an operation type plus the request and
 * response message types, and returns that call's result as is. The class declares no fields, so
 * it keeps no state between calls and its methods can be called in any order. To add an operation,
 * add a method here with a matching operation type and message pair.
 */
using SOLRANEX.Services.Interfaces.Transform;
using SOLRANEX.TerminalManagement;
using Common.Message.TerminalMessages;

namespace SOLRANEX.Services.Transform
{
    /// <summary>
    /// Each public method sits behind ITerminal. A change to a method's name, request type or
    /// response type therefore has to match the interface declaration.
    /// </summary>
    public class TerminalService : SOLRANEXTransformServiceBase, ITerminal
    {
        /// <summary>
        /// Same pattern for every method below: the first type argument picks the operation to run,
        /// and the other two must be this method's parameter and return types.
        /// </summary>
        public FetchAllTerminalRes FetchAll(FetchAllTerminalReq request)
        {
            // FetchAllTerminal receives the request object exactly as the caller passed it.
            // Nothing is checked or copied here, so a null request goes straight on to
            // ExecuteOperation.
            return ExecuteOperation<FetchAllTerminal, FetchAllTerminalReq, FetchAllTerminalRes>(request);
        }

        /// <summary>
        /// Fetch and FetchWebTerminalByQRNode take and return the same message types. Only the
        /// operation type passed to ExecuteOperation tells them apart.
        /// </summary>
        public FetchTerminalRes Fetch(FetchTerminalReq request)
        {
            return ExecuteOperation<FetchTerminal, FetchTerminalReq, FetchTerminalRes>(request);
        }

        public SaveTerminalRes SaveTerminal(SaveTerminalReq request)
        {
            return ExecuteOperation<SaveTerminal, SaveTerminalReq, SaveTerminalRes>(request);
        }

        /// <summary>
        /// The inventory terminal calls use their own message types and operation types, separate
        /// from the terminal calls above.
        /// </summary>
        public FetchAllInventoryTerminalRes FetchAllInventoryTerminal(FetchAllInventoryTerminalReq request)
        {
            return ExecuteOperation<FetchAllInventoryTerminal, FetchAllInventoryTerminalReq, FetchAllInventoryTerminalRes>(request);
        }

        public FetchInventoryTerminalRes FetchInventoryTerminal(FetchInventoryTerminalReq request)
        {
            return ExecuteOperation<FetchInventoryTerminal, FetchInventoryTerminalReq, FetchInventoryTerminalRes>(request);
        }

        public SearchInventoryTerminalRes SearchInventoryTerminal(SearchInventoryTerminalReq request)
        {
            return ExecuteOperation<SearchInventoryTerminal, SearchInventoryTerminalReq, SearchInventoryTerminalRes>(request);
        }

        public SaveInventoryTerminalRes SaveInventoryTerminal(SaveInventoryTerminalReq request)
        {
            return ExecuteOperation<SaveInventoryTerminal, SaveInventoryTerminalReq, SaveInventoryTerminalRes>(request);
        }

        /// <summary>
        /// History search is its own operation. SaveInventoryTerminal does not call it, and it does
        /// not call SaveInventoryTerminal.
        /// </summary>
        public SearchInventoryTerminalHistoryRes SearchInventoryTerminalHistory(SearchInventoryTerminalHistoryReq request)
        {
            return ExecuteOperation<SearchInventoryTerminalHistory, SearchInventoryTerminalHistoryReq, SearchInventoryTerminalHistoryRes>(request);
        }

        /// <summary>
        /// SaveBulkInventoryTerminal and SaveBulkTerminal run different operation types with
        /// different message types. One cannot be used in place of the other.
        /// </summary>
        public SaveBulkInventoryTerminalRes SaveBulkInventoryTerminal(SaveBulkInventoryTerminalReq request)
        {
            return ExecuteOperation<SaveBulkInventoryTerminal, SaveBulkInventoryTerminalReq, SaveBulkInventoryTerminalRes>(request);
        }
        public SearchTerminalRes SearchTerminal(SearchTerminalReq request)
        {
            return ExecuteOperation<SearchTerminal, SearchTerminalReq, SearchTerminalRes>(request);
        }

        public DeployTerminalRes DeployTerminal(DeployTerminalReq request)
        {
            return ExecuteOperation<DeployTerminal, DeployTerminalReq, DeployTerminalRes>(request);
        }

        /// <summary>
        /// The SIM card message types live in the nested InventorySimCard namespace, which no using
        /// directive imports. That is why they are written with full qualification here and in the
        /// three methods after this one.
        /// </summary>
        public Common.Message.TerminalMessages.InventorySimCard.FetchInventorySimCardRes FetchInventorySimCard(Common.Message.TerminalMessages.InventorySimCard.FetchInventorySimCardReq request)
        {
            return ExecuteOperation<FetchInventorySimCard, Common.Message.TerminalMessages.InventorySimCard.FetchInventorySimCardReq, Common.Message.TerminalMessages.InventorySimCard.FetchInventorySimCardRes>(request);
        }

        public Common.Message.TerminalMessages.InventorySimCard.FetchAllInventorySimCardRes FetchAllInventorySimCard(Common.Message.TerminalMessages.InventorySimCard.FetchAllInventorySimCardReq request)
        {
            return ExecuteOperation<FetchAllInventorySimCard, Common.Message.TerminalMessages.InventorySimCard.FetchAllInventorySimCardReq, Common.Message.TerminalMessages.InventorySimCard.FetchAllInventorySimCardRes>(request);
        }

        public Common.Message.TerminalMessages.InventorySimCard.SaveInventorySimCardRes SaveInventorySimCard(Common.Message.TerminalMessages.InventorySimCard.SaveInventorySimCardReq request)
        {
            // Adding a using for the InventorySimCard namespace would let these long names shrink.
            // It would also cause ambiguity errors if any type name there clashes with one in the
            // imported namespaces.
            return ExecuteOperation<SaveInventorySimCard, Common.Message.TerminalMessages.InventorySimCard.SaveInventorySimCardReq, Common.Message.TerminalMessages.InventorySimCard.SaveInventorySimCardRes>(request);
        }

        public Common.Message.TerminalMessages.InventorySimCard.SearchInventorySimCardRes SearchInventorySimCard(Common.Message.TerminalMessages.InventorySimCard.SearchInventorySimCardReq request)
        {
            return ExecuteOperation<SearchInventorySimCard, Common.Message.TerminalMessages.InventorySimCard.SearchInventorySimCardReq, Common.Message.TerminalMessages.InventorySimCard.SearchInventorySimCardRes>(request);
        }

        /// <summary>
        /// Building a configuration profile and saving one are separate operations. Nothing in this
        /// class calls the save after the build, so a caller who needs both must make both calls.
        /// </summary>
        public BuildConfigurationProfileRes BuildConfigurationProfile(BuildConfigurationProfileReq request)
        {
            return ExecuteOperation<BuildConfigurationProfile, BuildConfigurationProfileReq, BuildConfigurationProfileRes>(request);
        }

        public SaveConfigurationProfileRes SaveConfigurationProfile(SaveConfigurationProfileReq request)
        {
            return ExecuteOperation<SaveConfigurationProfile, SaveConfigurationProfileReq, SaveConfigurationProfileRes>(request);
        }

        /// <summary>
        /// The paper roll calls follow the same fetch, fetch-all, save, search and history set as
        /// the SIM card and inventory terminal groups.
        /// </summary>
        public FetchInventoryPaperRollRes FetchInventoryPaperRoll(FetchInventoryPaperRollReq request)
        {
            return ExecuteOperation<FetchInventoryPaperRoll, FetchInventoryPaperRollReq, FetchInventoryPaperRollRes>(request);
        }

        public FetchAllInventoryPaperRollRes FetchAllInventoryPaperRoll(FetchAllInventoryPaperRollReq request)
        {
            return ExecuteOperation<FetchAllInventoryPaperRoll, FetchAllInventoryPaperRollReq, FetchAllInventoryPaperRollRes>(request);
        }

        public SaveInventoryPaperRollRes SaveInventoryPaperRoll(SaveInventoryPaperRollReq request)
        {
            return ExecuteOperation<SaveInventoryPaperRoll, SaveInventoryPaperRollReq, SaveInventoryPaperRollRes>(request);
        }

        public SearchInventoryPaperRollRes SearchInventoryPaperRoll(SearchInventoryPaperRollReq request)
        {
            return ExecuteOperation<SearchInventoryPaperRoll, SearchInventoryPaperRollReq, SearchInventoryPaperRollRes>(request);
        }

        public SearchInventoryPaperRollHistoryRes SearchInventoryPaperRollHistory(SearchInventoryPaperRollHistoryReq request)
        {
            return ExecuteOperation<SearchInventoryPaperRollHistory, SearchInventoryPaperRollHistoryReq, SearchInventoryPaperRollHistoryRes>(request);
        }

        /// <summary>
        /// Terminal file save and fetch pass through like every other call. This class does no size
        /// or content handling of its own.
        /// </summary>
        public SaveTerminalFileRes SaveTerminalFile(SaveTerminalFileReq request)
        {
            return ExecuteOperation<SaveTerminalFile, SaveTerminalFileReq, SaveTerminalFileRes>(request);
        }

        public FetchTerminalFileRes FetchTerminalFile(FetchTerminalFileReq request)
        {
            return ExecuteOperation<FetchTerminalFile, FetchTerminalFileReq, FetchTerminalFileRes>(request);
        }

        public SearchConfigHistoryRes SearchConfigHistory(SearchConfigHistoryReq request)
        {
            return ExecuteOperation<SearchConfigHistory, SearchConfigHistoryReq, SearchConfigHistoryRes>(request);
        }

        /// <summary>
        /// The template calls cover search, save, fetch and assignment. AssignTerminalsToTemplate
        /// is a separate operation, so saving a template does not assign terminals to it.
        /// </summary>
        public SearchTerminalTemplateRes SearchTerminalTemplate(SearchTerminalTemplateReq request)
        {
            return ExecuteOperation<SearchTerminalTemplate, SearchTerminalTemplateReq, SearchTerminalTemplateRes>(request);
        }

        public SaveTerminalTemplateRes SaveTerminalTemplate(SaveTerminalTemplateReq request)
        {
            return ExecuteOperation<SaveTerminalTemplate, SaveTerminalTemplateReq, SaveTerminalTemplateRes>(request);
        }

        public FetchTerminalTemplateRes FetchTerminalTemplate(FetchTerminalTemplateReq request)
        {
            return ExecuteOperation<FetchTerminalTemplate, FetchTerminalTemplateReq, FetchTerminalTemplateRes>(request);
        }

        public AssignTerminalsToTemplateRes AssignTerminalsToTemplate(AssignTerminalsToTemplateReq request)
        {
            return ExecuteOperation<AssignTerminalsToTemplate, AssignTerminalsToTemplateReq, AssignTerminalsToTemplateRes>(request);
        }

        public SearchUpdateTerminalStateRes SearchUpdateTerminalState(SearchUpdateTerminalStateReq request)
        {
            return ExecuteOperation<SearchUpdateTerminalState, SearchUpdateTerminalStateReq, SearchUpdateTerminalStateRes>(request);
        }
        /// <summary>
        /// The method's name is longer than the operation and message names it uses, NewTerminalId,
        /// NewTerminalIdReq and NewTerminalIdRes. Callers see the method name through ITerminal,
        /// while the work is selected by NewTerminalId.
        /// </summary>
        public NewTerminalIdRes NewTerminalIdInventoryItemsInventoryTerminal(NewTerminalIdReq request)
        {
            return ExecuteOperation<NewTerminalId, NewTerminalIdReq, NewTerminalIdRes>(request);
        }

        public FetchTerminalTypeRes FetchTerminalType(FetchTerminalTypeReq request)
        {
            return ExecuteOperation<FetchTerminalType, FetchTerminalTypeReq, FetchTerminalTypeRes>(request);
        }

        public FetchAllTerminalTypeRes FetchAllTerminalType(FetchAllTerminalTypeReq request)
        {
            return ExecuteOperation<FetchAllTerminalType, FetchAllTerminalTypeReq, FetchAllTerminalTypeRes>(request);
        }

        /// <summary>
        /// Validation is its own operation and returns its own response type. Save methods in this
        /// class do not call it first.
        /// </summary>
        public ValidateAcquirerTerminalIdRes ValidateAcquirerTerminalId(ValidateAcquirerTerminalIdReq request)
        {
            return ExecuteOperation<ValidateAcquirerTerminalId, ValidateAcquirerTerminalIdReq, ValidateAcquirerTerminalIdRes>(request);
        }

        /// <summary>
        /// The bulk terminal calls (search master, stop save, validate, fetch details, save, search
        /// details) are each a single pass-through.
        /// </summary>
        public SearchBulkTerminalMasterRes SearchBulkTerminalMaster(SearchBulkTerminalMasterReq request)
        {
            return ExecuteOperation<SearchBulkTerminalMaster, SearchBulkTerminalMasterReq, SearchBulkTerminalMasterRes>(request);
        }
        /// <summary>
        /// Reuses FetchTerminalReq and FetchTerminalRes from Fetch, but runs
        /// FetchWebTerminalByQRNode. The same request object can give a different result depending
        /// on which of the two methods is called.
        /// </summary>
        public FetchTerminalRes FetchWebTerminalByQRNode(FetchTerminalReq request)
        {
            return ExecuteOperation<FetchWebTerminalByQRNode, FetchTerminalReq, FetchTerminalRes>(request);
        }

        /// <summary>
        /// StopSaveBulkTerminal is a separate call. This class holds no link to an earlier
        /// SaveBulkTerminal, so anything that ties the two together has to come through the request
        /// messages or the operations themselves.
        /// </summary>
        public StopSaveBulkTerminalRes StopSaveBulkTerminal(StopSaveBulkTerminalReq request)
        {
            return ExecuteOperation<StopSaveBulkTerminal, StopSaveBulkTerminalReq, StopSaveBulkTerminalRes>(request);
        }
        /// <summary>
        /// ValidateBulkTerminal is not called by SaveBulkTerminal here. Any order such as validate
        /// then save must be kept by the caller.
        /// </summary>
        public ValidateBulkTerminalRes ValidateBulkTerminal(ValidateBulkTerminalReq request)
        {
            return ExecuteOperation<ValidateBulkTerminal, ValidateBulkTerminalReq, ValidateBulkTerminalRes>(request);
        }
        /// <summary>
        /// Fetching bulk details returns one result of FetchBulkTerminalDetailsRes.
        /// SearchBulkTerminalDetails below is a different operation with its own message pair.
        /// </summary>
        public FetchBulkTerminalDetailsRes FetchBulkTerminalDetails(FetchBulkTerminalDetailsReq request)
        {
            return ExecuteOperation<FetchBulkTerminalDetails, FetchBulkTerminalDetailsReq, FetchBulkTerminalDetailsRes>(request);
        }

        /// <summary>
        /// The result of ExecuteOperation is returned unchanged. Any failure it reports or throws
        /// reaches the caller with no handling in this method.
        /// </summary>
        public SaveBulkTerminalRes SaveBulkTerminal(SaveBulkTerminalReq request)
        {
            return ExecuteOperation<SaveBulkTerminal, SaveBulkTerminalReq, SaveBulkTerminalRes>(request);
        }
        /// <summary>
        /// This is the last pass-through in the class. Like the others, it does no work beyond
        /// choosing SearchBulkTerminalDetails and its message types.
        /// </summary>
        public SearchBulkTerminalDetailsRes SearchBulkTerminalDetails(SearchBulkTerminalDetailsReq request)
        {
            return ExecuteOperation<SearchBulkTerminalDetails, SearchBulkTerminalDetailsReq, SearchBulkTerminalDetailsRes>(request);
        }
    }
}
