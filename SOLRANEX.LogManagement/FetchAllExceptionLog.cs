/*
 * Binds the generic FetchAllExceptionLog operation to the concrete FetchAllExceptionLogReq and
 * FetchAllExceptionLogRes message types and adds no members of its own, so callers can use it
 * without type arguments.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CommnuicationLogMessages;
using Common.Message.ExecptionLogMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;



namespace SOLRANEX.LogManagement
{
    public class FetchAllExceptionLog : FetchAllExceptionLog<FetchAllExceptionLogReq, FetchAllExceptionLogRes>
    {
		#region #Constructors

		#endregion
	}
}
