namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a BenefitAccount row
    /// </summary>
    public class BenefitAccount : Common.DbPropertyLayer.BenefitAccount
    {
    }
}
