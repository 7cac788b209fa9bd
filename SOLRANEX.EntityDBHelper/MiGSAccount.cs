namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MiGSAccount row
    /// </summary>
    public class MiGSAccount : Common.DbPropertyLayer.MiGSAccount
    {
    }
}
