using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TerminalTemplateDBHelper
    {
        /// <summary>
        /// A template not deleted that has the name (in any case) and another id than the one given
        /// </summary>
        public static TerminalTemplate CheckTerminalTemplateName(int id, string templateName)
        {
            return DataAccess.QueryFirst<TerminalTemplate>("SELECT * FROM \"TerminalTemplate\" WHERE lower(\"TemplateName\") = lower(@templateName) " +
                "AND \"Id\" <> @id AND NOT \"IsDeleted\" ORDER BY \"Id\" LIMIT 1", new { id, templateName });
        }

        /// <summary>
        /// The template a terminal type names as its default
        /// </summary>
        public static TerminalTemplate GetTerminalDefaultTemplate(int templateId)
        {
            return GetTerminalTemplate(templateId);
        }

        public static TerminalTemplate GetTerminalTemplate(long? templateId)
        {
            return DataAccess.QueryFirst<TerminalTemplate>("SELECT * FROM \"TerminalTemplate\" WHERE \"Id\" = @templateId", new { templateId });
        }

        /// <summary>
        /// The template of the configuration profile
        /// </summary>
        public static TerminalTemplate GetTerminalTemplateByCFP(int configId)
        {
            return DataAccess.QueryFirst<TerminalTemplate>("SELECT * FROM \"TerminalTemplate\" WHERE \"ConfigurationProfile_Id\" = @configId ORDER BY \"Id\" LIMIT 1", new { configId });
        }

        public static void SaveTerminalTemplate(TerminalTemplate template)
        {
            DataAccess.Save(template, "Id");
        }

        /// <summary>
        /// The templates not deleted of the name, terminal type and bank asked (each may be left out), one page of them,
        /// each with its terminal type's name and the count of all found
        /// </summary>
        public static List<SearchTerminalTemplate> SearchTerminalTemplate(SearchTerminalTemplateReq request)
        {
            return DataAccess.Query<SearchTerminalTemplate>(
                "SELECT t.*, tt.\"TypeName\" AS \"TerminalTypeName\", count(*) OVER ()::int AS \"TotalCount\" FROM \"TerminalTemplate\" t " +
                "LEFT JOIN \"TerminalType\" tt ON tt.\"Id\" = t.\"TerminalType_Id\" WHERE NOT t.\"IsDeleted\" " +
                "AND (@name::text IS NULL OR t.\"TemplateName\" ILIKE '%' || @name::text || '%') AND (@typeId::int IS NULL OR t.\"TerminalType_Id\" = @typeId::int) " +
                "AND (@bankId::bigint IS NULL OR t.\"BankId\" = @bankId::bigint) ORDER BY t.\"Id\" OFFSET @start LIMIT @length::int",
                new { name = request.TemplateName, typeId = request.TerminalTypeId, bankId = request.BankId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }

        /// <summary>
        /// The terminals assigned to the template, with whether each has taken its configuration, one page of them, each row carrying the count of all found
        /// </summary>
        public static List<TerminalSearchModel> SearchUpdateTerminalState(SearchUpdateTerminalStateReq request)
        {
            return DataAccess.Query<TerminalSearchModel>(
                "SELECT t.\"NodeId\", t.\"TerminalId\", t.\"Name\", t.\"TerminalTypeId\"::int AS \"TerminalTypeId\", tt.\"TypeName\" AS \"TerminalType\", " +
                "(SELECT i.\"SerialNumber\" FROM \"InventoryTerminal\" i WHERE i.\"TerminalNodeId\" = t.\"NodeId\" AND NOT i.\"IsDeleted\" ORDER BY i.\"Id\" LIMIT 1) AS \"SerialNumber\", " +
                "m.\"MerchantId\"::text AS \"MerchantId\", t.\"MerchantRefId\"::text AS \"MerchantRefID\", m.\"MerchantName\", t.\"Status\", t.\"IsUpdated\", " +
                "t.\"AcquirerTerminalId\", t.\"DeployDate\", count(*) OVER ()::int AS \"TotalCount\" " +
                "FROM \"TerminalAssignedTemplate\" a JOIN \"Terminal\" t ON t.\"NodeId\" = a.\"TerminalNodeId\" LEFT JOIN \"TerminalType\" tt ON tt.\"Id\" = t.\"TerminalTypeId\" " +
                "LEFT JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" WHERE a.\"TerminalTemplateId\" = @templateId AND NOT t.\"IsDeleted\" " +
                "ORDER BY t.\"NodeId\" OFFSET @start LIMIT @length::int",
                new { templateId = request.TerminalTemplateId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
