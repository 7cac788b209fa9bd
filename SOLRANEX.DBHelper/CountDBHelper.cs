/*
 * Counts the terminals that are not deleted, for one of several CountEntities cases. The switch
 * picks a WHERE fragment, and one count query joins it to the shared NOT IsDeleted filter.
 */
using Common.Constants;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class CountDBHelper
    {
        /// <summary>
        /// Counts the (not deleted) terminals asked for:
        /// AllowedMerchantTerminal, TerminalAssociatedWithAccount, Terminal: the merchant's terminals (of the type, where given);
        /// MerchantDigitalQrwithmVisa, NumberOfTerminalsLinkedTomVisaAccount: the merchant's terminals with mVisa;
        /// TerminalRelativeDigitalQrwithmVisa, DigitalQRRelatedTerminals, Terminals: the terminals that use the digital QR terminal (node);
        /// GetUpdatedTerminalsCount, GetNotUpdatedTerminalsCount: the template's terminals that have, or have not, taken its configuration
        /// </summary>
        public static EntityCount GetEntityCount(CountEntities entityToCount, long bankId = 0, long templateId = 0, long nodeId = 0, int? merchantRefID = null, long? p5 = null, long? p6 = null, long? p7 = null, int? terminalTypeId = null)
        {
            string where;
            // Several enum members share a branch, so they give the same count for the same
            // arguments.
            switch (entityToCount)
            {
                // EXISTS counts a terminal once even when it is linked to the merchant more than
                // once, and a null terminalTypeId skips the type test.
                case CountEntities.AllowedMerchantTerminal:
                case CountEntities.TerminalAssociatedWithAccount:
                case CountEntities.Terminal:
                    where = "EXISTS (SELECT 1 FROM \"TerminalMerchant\" tm WHERE tm.\"NodeId\" = t.\"NodeId\" AND tm.\"MerchantRefId\" = @merchantRefId) " +
                        "AND (@terminalTypeId::int IS NULL OR t.\"TerminalTypeId\" = @terminalTypeId::int)";
                    break;
                case CountEntities.MerchantDigitalQrwithmVisa:
                case CountEntities.NumberOfTerminalsLinkedTomVisaAccount:
                    where = "EXISTS (SELECT 1 FROM \"TerminalMerchant\" tm WHERE tm.\"NodeId\" = t.\"NodeId\" AND tm.\"MerchantRefId\" = @merchantRefId) AND t.\"IsMVisa\"";
                    break;
                // Only nodeId matters here: the count is of the terminals whose DigQRNodeId is
                // that node.
                case CountEntities.TerminalRelativeDigitalQrwithmVisa:
                case CountEntities.DigitalQRRelatedTerminals:
                case CountEntities.Terminals:
                    where = "t.\"DigQRNodeId\" = @nodeId";
                    break;
                // This case and the next split the template's terminals into those whose IsUpdated
                // is true and those whose IsUpdated is false.
                case CountEntities.GetUpdatedTerminalsCount:
                    where = "EXISTS (SELECT 1 FROM \"TerminalAssignedTemplate\" a WHERE a.\"TerminalNodeId\" = t.\"NodeId\" AND a.\"TerminalTemplateId\" = @templateId) AND t.\"IsUpdated\"";
                    break;
                case CountEntities.GetNotUpdatedTerminalsCount:
                    where = "EXISTS (SELECT 1 FROM \"TerminalAssignedTemplate\" a WHERE a.\"TerminalNodeId\" = t.\"NodeId\" AND a.\"TerminalTemplateId\" = @templateId) AND NOT t.\"IsUpdated\"";
                    break;
                default:
                    // Any other member throws instead of running a query with no filter.
                    throw new System.ArgumentOutOfRangeException(nameof(entityToCount));
            }
            // merchantRefID is passed as merchantRefId to match the placeholder, and count(*) is
            // cast to int because PostgreSQL returns bigint.
            return DataAccess.QueryFirst<EntityCount>("SELECT count(*)::int AS \"Count\" FROM \"Terminal\" t WHERE NOT t.\"IsDeleted\" AND " + where,
                new { templateId, nodeId, merchantRefId = merchantRefID, terminalTypeId });
        }
    }
}
