/*
 * Holds the merchant module's navigation strings: action names, controller names and menu titles.
 * Each constant's text equals its own name. The Sub management entries (branch, inventory, paper
 * roll, SIM card, terminal, terminal template, sub merchant) each come as a full action,
 * controller and title triple; other areas have only some of the three. A nested enum numbers
 * terminal status.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class MerchantModuleConstants
    {
        /// <summary>
        /// Aggregator AMS transactions have an action and a controller here. Their menu title is
        /// the separate settlement report title, which does not share their stem.
        /// </summary>
        public const string AggregatorAMSTransactionsActionName = "AggregatorAMSTransactionsActionName";
        public const string AggregatorAMSTransactionsControllerName = "AggregatorAMSTransactionsControllerName";
        public const string AggregatorSettlementReportMenuTitle = "AggregatorSettlementReportMenuTitle";
        /// <summary>
        /// Approval pipeline is the one area outside the Sub entries with a complete action,
        /// controller and title set.
        /// </summary>
        public const string ApprovalPipelineActionName = "ApprovalPipelineActionName";
        public const string ApprovalPipelineControllerName = "ApprovalPipelineControllerName";
        public const string ApprovalPipelineMenuTitle = "ApprovalPipelineMenuTitle";
        /// <summary>
        /// Bulk R2P search has an action and a title but no controller constant. Send R2P, merchant
        /// account summary, merchant value added and terminal list follow the same pattern.
        /// </summary>
        public const string BulkR2PMasterSearchActionName = "BulkR2PMasterSearchActionName";
        public const string BulkR2PMasterSearchMenuTitle = "BulkR2PMasterSearchMenuTitle";
        public const string InventoryTerminalManagementMenuTitle = "InventoryTerminalManagementMenuTitle";
        public const string MerchantAccountSummaryActionName = "MerchantAccountSummaryActionName";
        public const string MerchantAccountSummaryMenuTitle = "MerchantAccountSummaryMenuTitle";
        /// <summary>
        /// This is the only merchant controller constant, and no merchant action shares its stem.
        /// </summary>
        public const string MerchantControllerName = "MerchantControllerName";
        public const string MerchantManagementMenuTitle = "MerchantManagementMenuTitle";
        /// <summary>
        /// This is not a navigation entry like its neighbours, though its text likewise equals its
        /// name.
        /// </summary>
        public const string MerchantTerminalsInActive = "MerchantTerminalsInActive";
        public const string MerchantValueAddedActionName = "MerchantValueAddedActionName";
        public const string MerchantValueAddedMenuTitle = "MerchantValueAddedMenuTitle";
        public const string SendR2PActionName = "SendR2PActionName";
        public const string SendR2PMenuTitle = "SendR2PMenuTitle";
        public const string SubBranchManagementActionName = "SubBranchManagementActionName";
        public const string SubBranchManagementControllerName = "SubBranchManagementControllerName";
        public const string SubBranchManagementMenuTitle = "SubBranchManagementMenuTitle";
        public const string SubInventoryManagementActionName = "SubInventoryManagementActionName";
        public const string SubInventoryManagementControllerName = "SubInventoryManagementControllerName";
        public const string SubInventoryManagementMenuTitle = "SubInventoryManagementMenuTitle";
        public const string SubMerchantManagementActionName = "SubMerchantManagementActionName";
        public const string SubMerchantManagementControllerName = "SubMerchantManagementControllerName";
        public const string SubMerchantManagementMenuTitle = "SubMerchantManagementMenuTitle";
        public const string SubPaperRollManagementActionName = "SubPaperRollManagementActionName";
        public const string SubPaperRollManagementControllerName = "SubPaperRollManagementControllerName";
        public const string SubPaperRollManagementMenuTitle = "SubPaperRollManagementMenuTitle";
        public const string SubSimCardManagementActionName = "SubSimCardManagementActionName";
        public const string SubSimCardManagementControllerName = "SubSimCardManagementControllerName";
        public const string SubSimCardManagementMenuTitle = "SubSimCardManagementMenuTitle";
        public const string SubTerminalManagementActionName = "SubTerminalManagementActionName";
        public const string SubTerminalManagementControllerName = "SubTerminalManagementControllerName";
        public const string SubTerminalManagementMenuTitle = "SubTerminalManagementMenuTitle";
        public const string SubTerminalTemplateManagementActionName = "SubTerminalTemplateManagementActionName";
        public const string SubTerminalTemplateManagementControllerName = "SubTerminalTemplateManagementControllerName";
        public const string SubTerminalTemplateManagementMenuTitle = "SubTerminalTemplateManagementMenuTitle";
        public const string TerminalListMenuActionName = "TerminalListMenuActionName";
        public const string TerminalListMenuTitle = "TerminalListMenuTitle";
        /// <summary>
        /// A title with no matching action or controller, like the inventory terminal management
        /// and merchant management titles.
        /// </summary>
        public const string TerminalMainMenuTitle = "TerminalMainMenuTitle";
        public const string UserManagementActionName = "UserManagementActionName";
        public const string UserManagementControllerName = "UserManagementControllerName";
        public const string UserManagementMenuTitle = "UserManagementMenuTitle";
        /// <summary>
        /// A terminal's status, as Common.Constants.TerminalStatus numbers it
        /// </summary>
        public enum TerminalStatus
        {
            /// <summary>
            /// The explicit values keep Active at 0, the enum's default, so an unset TerminalStatus
            /// reads as Active. Inactive stays 1 whatever order the members are written in.
            /// </summary>
            Active = 0,
            Inactive = 1,
        }
    }
}
