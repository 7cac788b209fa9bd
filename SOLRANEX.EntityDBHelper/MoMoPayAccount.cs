using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MomoPayAccount row, under the name the merchant operations give it
    /// </summary>
    [Table("MomoPayAccount")]
    public class MoMoPayAccount : Common.DbPropertyLayer.MomoPayAccount
    {
    }
}
