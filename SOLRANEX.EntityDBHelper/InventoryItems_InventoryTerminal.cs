using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a InventoryTerminal row
    /// </summary>
    [Table("InventoryTerminal")]
    public class InventoryItems_InventoryTerminal : Common.DbPropertyLayer.InventoryTerminal
    {
    }
}
