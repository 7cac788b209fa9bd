namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a TransactionLimit row
    /// </summary>
    public class TransactionLimit : Common.DbPropertyLayer.TransactionLimit
    {
    }
}
