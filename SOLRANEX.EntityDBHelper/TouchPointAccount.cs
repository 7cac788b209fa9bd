namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a TouchPointAccount row
    /// </summary>
    public class TouchPointAccount : Common.DbPropertyLayer.TouchPointAccount
    {
    }
}
