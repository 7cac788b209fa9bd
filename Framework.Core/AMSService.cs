/*
 * Closes the generic AMSService over AMSReq and AMSRes, so callers can use it without type
 * arguments; it adds no members.
 */
#region

using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.Framework.core;
using Framework.Interfaces;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

#endregion

namespace Framework.Core
{
    public class AMSService : AMSService<AMSReq, AMSRes>
    {
        #region Constructor
        #endregion
    }
}
