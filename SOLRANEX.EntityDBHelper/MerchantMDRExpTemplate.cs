using System.Collections.Generic;
namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MerchantMDRExpTemplate row
    /// </summary>
    public class MerchantMDRExpTemplate : Common.DbPropertyLayer.MerchantMDRExpTemplate
    {
        public ICollection<MerchantMDRExceptional> MerchantMDRExceptionals { get; set; } = new List<MerchantMDRExceptional>();
    }
}
