/*
 * Links a terminal node to one terminal template by their ids.
 */
namespace Common.DbPropertyLayer
{
    public class TerminalAssignedTemplate
    {
        public int Id { get; set; }
        public long TerminalNodeId { get; set; }
        public int TerminalTemplateId { get; set; }
    }
}
