namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a CyberSourceAccount row
    /// </summary>
    public class CyberSourceAccount : Common.DbPropertyLayer.CyberSourceAccount
    {
    }
}
