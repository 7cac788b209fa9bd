namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MerchantMDR row
    /// </summary>
    public class MerchantMDR : Common.DbPropertyLayer.MerchantMDR
    {
    }
}
