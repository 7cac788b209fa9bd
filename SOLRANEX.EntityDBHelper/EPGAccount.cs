namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a EPGAccount row
    /// </summary>
    public class EPGAccount : Common.DbPropertyLayer.EPGAccount
    {
    }
}
