namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MPGSAccount row
    /// </summary>
    public class MPGSAccount : Common.DbPropertyLayer.MPGSAccount
    {
    }
}
