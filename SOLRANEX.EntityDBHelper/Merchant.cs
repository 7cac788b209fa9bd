using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a Merchant row
    /// </summary>
    public class Merchant : Common.DbPropertyLayer.Merchant
    {
        public long? AggregatorAccountId { get; set; }
        public long? SettlementId { get; set; }
        [NotMapped]
        public int MerchantRefID { get { return MerchantRefId; } set { MerchantRefId = value; } }
        [NotMapped]
        public long? CategoryCodeID { get { return CategoryCodeId; } set { CategoryCodeId = value; } }
    }
}
