/*
 * Groups the log-related WCF operations. There are searches over audit, communication, exception,
 * SMS, system-event and audit-detail logs, and fetches of audit actions and exception entries.
 * Entries are written through LogAudit, LogException and LogBenefitError, and there is a search of
 * exported-file downloads. Every operation is a JSON POST with a bare body taking one request
 * message. Reads and writes share this one contract, so a client built from it sees all of them.
 */
using Common.Message.AuditLogMessagess;
using Common.Message.CommnuicationLogMessages;
using Common.Message.ExecptionLogMessages;
using Common.Message.IntegrationMessages.Benefit;
using Common.Message.ReportMessages;
using Common.Message.SMSLogMessages;
using Common.Message.SystemLogMessages;
using Common.Message.TahweelMessages;
using SOLRANEX.LogManagement;
using SOLRANEX.ReportMangment;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface ILog
    {
        /// <summary>
        /// The route is SearchSystemAudit while the messages are SearchAuditLogReq and
        /// SearchAuditLogRes, because URLs follow method names, not type names.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchAuditLogRes SearchSystemAudit(SearchAuditLogReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAuditLogRes FetchAuditActions(FetchAuditLogReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LogAuditRes LogAudit(LogAuditReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchCommunicationLogRes SearchCommunicationLog(SearchCommunicationLogReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchExceptionLogRes SearchExceptionLog(SearchExceptionLogReq request);

        /// <summary>
        /// Uses exactly the request and response types of SearchExceptionLog, so the JSON payloads
        /// of the two routes are interchangeable. Only the route name tells them apart.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchExceptionLogRes SearchExceptionLogPWMS(SearchExceptionLogReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchExceptionLogRes FetchExceptionLog(FetchExceptionLogReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllExceptionLogRes FetchAllExceptionLog(FetchAllExceptionLogReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        LogExceptionRes LogException(LogExceptionReq request);

        /// <summary>
        /// Takes its messages from the Integration.Benefit namespace rather than the exception-log
        /// one, so its JSON shape is defined apart from LogException.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        BenefitErrorRes LogBenefitError(BenefitErrorReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchSmsLogRes SearchSmsLog(SearchSmsLogReq request);

        /// <summary>
        /// The route is SearchSystemEventLog while the message types are named SearchSystemLog.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchSystemLogRes SearchSystemEventLog(SearchSystemLogReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchAuditDetailsLogRes SearchAuditDetailsLog(SearchAuditDetailsLogReq request);

        /// <summary>
        /// Unlike SearchExceptionLogPWMS, this route has its own message types, so its payload is
        /// not the same as SearchCommunicationLog's.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CommunicationLogSearchPWMSRes CommunicationLogSearchPWMS(CommunicationLogSearchPWMSReq request);

        /// <summary>
        /// The route name is plural, SearchExportedFilesDownloads, while the message types are
        /// singular. Clients must use the method name exactly as spelled.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchExportedFilesDownloadRes SearchExportedFilesDownloads(SearchExportedFilesDownloadReq request);
    }
}
