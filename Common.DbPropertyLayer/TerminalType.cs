/*
 * Names a terminal type, with an InvetoryAllowed flag and a template id that may be null.
 */
namespace Common.DbPropertyLayer
{
    public class TerminalType
    {
        public int Id { get; set; }
        public string TypeName { get; set; }
        public bool InvetoryAllowed { get; set; }
        public int? TerminalTemplate_Id { get; set; }
    }
}
