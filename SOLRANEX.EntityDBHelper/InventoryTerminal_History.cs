using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a InventoryTerminalHistory row
    /// </summary>
    [Table("InventoryTerminalHistory")]
    public class InventoryTerminal_History : Common.DbPropertyLayer.InventoryTerminalHistory
    {
    }
}
