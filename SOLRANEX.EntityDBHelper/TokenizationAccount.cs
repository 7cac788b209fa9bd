namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a TokenizationAccount row
    /// </summary>
    public class TokenizationAccount : Common.DbPropertyLayer.TokenizationAccount
    {
    }
}
