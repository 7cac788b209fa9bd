/*
 * Exposes searching, fetching and writing of audit, communication, exception, SMS and system-event
 * logs through ILog. It also includes a Benefit integration error log and a search of
 * exported-file downloads. Each method forwards its request unchanged to the inherited
 * ExecuteOperation with an operation class from the LogManagement or ReportMangment imports, and
 * returns that result directly. No state is kept between calls, and the write endpoints (LogAudit,
 * LogException, LogBenefitError) differ from the reads only in the operation class they name.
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
using SOLRANEX.Services.Interfaces.Transform;
using System.Web;

namespace SOLRANEX.Services.Transform
{
    /// <summary>
    /// Several endpoints share message types, so the first type argument is the only thing that
    /// separates their behaviour.
    /// </summary>
    public class LogService : SOLRANEXTransformServiceBase, ILog
    {
        public SearchAuditLogRes SearchSystemAudit(SearchAuditLogReq request)
        {
            return ExecuteOperation<SearchSystemAudit, SearchAuditLogReq, SearchAuditLogRes>(request);
        }

        /// <summary>
        /// Despite its name, FetchAuditActions uses the general FetchAuditLogReq/FetchAuditLogRes
        /// pair rather than a message type specific to actions.
        /// </summary>
        public FetchAuditLogRes FetchAuditActions(FetchAuditLogReq request)
        {
            return ExecuteOperation<FetchAuditActions, FetchAuditLogReq, FetchAuditLogRes>(request);
        }

        public LogAuditRes LogAudit(LogAuditReq request)
        {
            return ExecuteOperation<LogAudit, LogAuditReq, LogAuditRes>(request);
        }

        public SearchCommunicationLogRes SearchCommunicationLog(SearchCommunicationLogReq request)
        {
            return ExecuteOperation<SearchCommunicationLog, SearchCommunicationLogReq, SearchCommunicationLogRes>(request);
        }

        public SearchExceptionLogRes SearchExceptionLog(SearchExceptionLogReq request)
        {
            return ExecuteOperation<SearchExceptionLog, SearchExceptionLogReq, SearchExceptionLogRes>(request);
        }

        /// <summary>
        /// This uses the same SearchExceptionLogReq and SearchExceptionLogRes as
        /// SearchExceptionLog, but runs the SearchExceptionLogPWMS operation. Callers choose the
        /// behaviour by which endpoint they call, not by anything in the request.
        /// </summary>
        public SearchExceptionLogRes SearchExceptionLogPWMS(SearchExceptionLogReq request)
        {
            return ExecuteOperation<SearchExceptionLogPWMS, SearchExceptionLogReq, SearchExceptionLogRes>(request);
        }

        public FetchExceptionLogRes FetchExceptionLog(FetchExceptionLogReq request)
        {
            return ExecuteOperation<FetchExceptionLog, FetchExceptionLogReq, FetchExceptionLogRes>(request);
        }

        public FetchAllExceptionLogRes FetchAllExceptionLog(FetchAllExceptionLogReq request)
        {
            return ExecuteOperation<FetchAllExceptionLog, FetchAllExceptionLogReq, FetchAllExceptionLogRes>(request);
        }

        /// <summary>
        /// Writing an exception log entry goes through ExecuteOperation like every other call here.
        /// How a failure while logging is reported depends on that shared path and the LogException
        /// operation.
        /// </summary>
        public LogExceptionRes LogException(LogExceptionReq request)
        {
            return ExecuteOperation<LogException, LogExceptionReq, LogExceptionRes>(request);
        }

        /// <summary>
        /// Benefit errors use message types from the Benefit integration namespace but are written
        /// through this log service by the LogBenefitError operation.
        /// </summary>
        public BenefitErrorRes LogBenefitError(BenefitErrorReq request)
        {
            return ExecuteOperation<LogBenefitError, BenefitErrorReq, BenefitErrorRes>(request);
        }

        public SearchSmsLogRes SearchSmsLog(SearchSmsLogReq request)
        {
            return ExecuteOperation<SearchSmsLog, SearchSmsLogReq, SearchSmsLogRes>(request);
        }

        public SearchSystemLogRes SearchSystemEventLog(SearchSystemLogReq request)
        {
            return ExecuteOperation<SearchSystemEventLog, SearchSystemLogReq, SearchSystemLogRes>(request);
        }

        public SearchAuditDetailsLogRes SearchAuditDetailsLog(SearchAuditDetailsLogReq request)
        {
            return ExecuteOperation<SearchAuditDetailsLog, SearchAuditDetailsLogReq, SearchAuditDetailsLogRes>(request);
        }

        /// <summary>
        /// The method name and message types put "PWMS" at the end, while the operation class is
        /// named SearchCommunicationLogPWMS.
        /// </summary>
        public CommunicationLogSearchPWMSRes CommunicationLogSearchPWMS(CommunicationLogSearchPWMSReq request)
        {
            return ExecuteOperation<SearchCommunicationLogPWMS, CommunicationLogSearchPWMSReq, CommunicationLogSearchPWMSRes>(request);
        }
        /// <summary>
        /// Exported-file downloads are searched here alongside the logs. The
        /// SearchExportedFilesDownloadReq/Res types come from the Report or Tahweel message
        /// imports, not from the log message namespaces.
        /// </summary>
        public SearchExportedFilesDownloadRes SearchExportedFilesDownloads(SearchExportedFilesDownloadReq request)
        {
            return ExecuteOperation<SearchExportedFilesDownloads, SearchExportedFilesDownloadReq, SearchExportedFilesDownloadRes>(request);
        }
    }
}
