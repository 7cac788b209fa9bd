namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a ApplePayAccount row
    /// </summary>
    public class ApplePayAccount : Common.DbPropertyLayer.ApplePayAccount
    {
    }
}
