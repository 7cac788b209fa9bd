namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a TerminalActivationAudit row
    /// </summary>
    public class TerminalActivationAudit : Common.DbPropertyLayer.TerminalActivationAudit
    {
    }
}
