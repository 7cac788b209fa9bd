using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of an InventorySIMCard row
    /// </summary>
    [Table("InventorySIMCard")]
    public class InventoryItems_SIMCard : Common.DbPropertyLayer.InventorySIMCard
    {
    }
}
