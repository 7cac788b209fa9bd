using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MerchantDocuments row
    /// </summary>
    [Table("MerchantDocuments")]
    public class MerchantDocument : Common.DbPropertyLayer.MerchantDocuments
    {
    }
}
