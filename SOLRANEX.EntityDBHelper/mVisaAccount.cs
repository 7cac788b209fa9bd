using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a mVisaAccount row
    /// </summary>
    public class mVisaAccount : Common.DbPropertyLayer.mVisaAccount
    {
    }
}
