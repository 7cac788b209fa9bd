using System.Collections.Generic;
namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MerchantData row
    /// </summary>
    public class MerchantData : Common.DbPropertyLayer.MerchantData
    {
    }
}
