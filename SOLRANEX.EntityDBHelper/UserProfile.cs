using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a UserProfile row
    /// </summary>
    public class UserProfile : Common.DbPropertyLayer.UserProfile
    {
    }
}
