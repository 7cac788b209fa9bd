using Common.Message.SystemLogMessages;
using Framework.Core;
using SOLRANEX.DBHelper;


namespace SOLRANEX.LogManagement
{
    /// <summary>
    /// Search System Event Log
    /// </summary>
    [SOLRANEXOperationFailureHandling(SOLRANEXFailureHandlingConstants.WithoutConnectionInfo)]
    public class SearchSystemEventLog : SearchSystemEventLog<SearchSystemLogReq, SearchSystemLogRes> { }
}
