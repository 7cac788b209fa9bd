using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a TahweelScheme row
    /// </summary>
    public class TahweelScheme : Common.DbPropertyLayer.TahweelScheme
    {
    }
}
