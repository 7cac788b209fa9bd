using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// The sub-merchants a MoMo Pay master merchant's order is split among
    /// </summary>
    public class MomoPaySubMerchantsData
    {
        public List<MomoPaySubMerchantData> SubMerchantsData { get; set; }
    }
}
