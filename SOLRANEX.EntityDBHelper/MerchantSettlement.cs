using System.Collections.Generic;
namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MerchantSettlement row
    /// </summary>
    public class MerchantSettlement : Common.DbPropertyLayer.MerchantSettlement
    {
        public ICollection<MerchantMDR> MerchantMDRs { get; set; }
    }
}
