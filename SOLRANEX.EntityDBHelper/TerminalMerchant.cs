using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a TerminalMerchant row
    /// </summary>
    public class TerminalMerchant : Common.DbPropertyLayer.TerminalMerchant
    {
        [NotMapped]
        public int MerchantRefID { get { return MerchantRefId; } set { MerchantRefId = value; } }
    }
}
