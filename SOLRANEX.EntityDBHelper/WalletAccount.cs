using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a WalletAccount row
    /// </summary>
    public class WalletAccount : Common.DbPropertyLayer.WalletAccount
    {
    }
}
