/*
 * Keeps the links between terminals and templates: it lists them from either side, saves one, or
 * deletes one by its Id.
 */
using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TerminalAssignedTemplatesDBHelper
    {
        public static void Delete(TerminalAssignedTemplate assignment)
        {
            // Only the assignment's Id is used; its other fields are ignored.
            DataAccess.Execute("DELETE FROM \"TerminalAssignedTemplate\" WHERE \"Id\" = @Id", new { assignment.Id });
        }

        /// <summary>
        /// The assignments of terminals to the template
        /// </summary>
        public static List<TerminalAssignedTemplate> GetTemplateAssignedTerminals(int templateId)
        {
            // Rows are ordered by Id, so repeated calls list the same assignments in the same
            // order.
            return DataAccess.Query<TerminalAssignedTemplate>("SELECT * FROM \"TerminalAssignedTemplate\" WHERE \"TerminalTemplateId\" = @templateId ORDER BY \"Id\"", new { templateId });
        }

        /// <summary>
        /// The assignments of templates to the terminal
        /// </summary>
        public static List<TerminalAssignedTemplate> GetTerminalAssignedTemplates(long nodeId)
        {
            return DataAccess.Query<TerminalAssignedTemplate>("SELECT * FROM \"TerminalAssignedTemplate\" WHERE \"TerminalNodeId\" = @nodeId ORDER BY \"Id\"", new { nodeId });
        }

        public static void SaveTerminalAssignedTemplate(TerminalAssignedTemplate assignment)
        {
            // The id returned by the save is not set back on the assignment.
            DataAccess.Save(assignment, "Id");
        }
    }
}
