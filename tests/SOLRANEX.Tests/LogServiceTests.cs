/*
 * xUnit tests that drive the log service as a signed-in user. Each test writes entries through the
 * normal paths: a refused lookup, LogException, LogAudit, LogManager's communication, SMS and
 * event writers, LogBenefitError and a saved export row. It then reads them back through the
 * matching search and fetch methods. One test also points the configured log folder at temporary
 * files to check how the system event search pages through files, and the last runs the fraud
 * report operation over freshly inserted rows.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.AuditLogMessagess;
using Common.Message.CommnuicationLogMessages;
using Common.Message.ExecptionLogMessages;
using Common.Message.IntegrationMessages.Benefit;
using Common.Message.LookupMessages;
using Common.Message.ReportMessages;
using Common.Message.SMSLogMessages;
using Common.Message.SystemLogMessages;
using Common.Message.TahweelMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    public class LogServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own service and its own
        /// signed-in user lookup.
        /// </summary>
        private readonly LogService service = new LogService();
        private readonly UserProfile user = Database.SignedInUser();

        /// <summary>
        /// Stamps the signed-in user's id and current session on any transform request, so the
        /// service's session check accepts it.
        /// </summary>
        private T Signed<T>(T request) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        [Fact]
        public void The_exception_a_refused_call_logged_is_found_by_its_error_ticket()
        {
            // A session id that is not the user's current one makes the lookup refuse the call,
            // and the refusal is logged with the AnotherSessionLogin message.
            var refused = new LookupService().Fetch(new FetchLookupReq { CurrentUserId = user.UserId, SessionId = "not the session", Entity = LookupEntities.UserGroup });
            // The error ticket is the logged row's id behind the ERR- prefix, so stripping the
            // prefix gives the id to search for.
            var logId = long.Parse(refused.ErrorTicket.Substring("ERR-".Length));

            // A page of 1000 rows from the start, wide enough for the newly written row to be
            // among the results.
            var found = service.SearchExceptionLog(Signed(new SearchExceptionLogReq { DisplayStart = "0", DisplayLength = "1000" }));
            Assert.Equal(SuccessEnum.Success, found.Success);
            Assert.Contains(found.Logs, l => l.Id == logId && l.Message == UserModuleConstants.AnotherSessionLogin);

            var fetched = service.FetchExceptionLog(Signed(new FetchExceptionLogReq { Id = logId }));
            Assert.Equal(UserModuleConstants.AnotherSessionLogin, fetched.Log.Message);
            Assert.Contains(service.FetchAllExceptionLog(Signed(new FetchAllExceptionLogReq())).Logs, l => l.Id == logId);
            // An id that cannot exist is answered as a business exception, not as an empty
            // success.
            Assert.Equal(SuccessEnum.BusinessException, service.FetchExceptionLog(Signed(new FetchExceptionLogReq { Id = -1 })).Success);
        }

        [Fact]
        public void LogException_keeps_the_client_exception()
        {
            var logged = service.LogException(Signed(new LogExceptionReq { Message = "client failed", Source = "portal", StackTrace = "at page" }));

            Assert.Equal(SuccessEnum.Success, logged.Success);
            // Only the start of the stored message is checked, so text the logger adds after the
            // client's message does not fail the test.
            Assert.StartsWith("client failed", service.FetchExceptionLog(Signed(new FetchExceptionLogReq { Id = logged.LogId })).Log.Message);
        }

        [Fact]
        public void LogAudit_keeps_a_session_s_actions_that_the_audit_searches_find()
        {
            var session = Guid.NewGuid().ToString();
            var audit = new Audit { SessionId = session, UserId = user.UserId, UserName = user.UserName, IpAddress = "127.0.0.1", CreationDate = DateTime.Now };

            // Both calls carry the same Audit with one session id, so the second action is added
            // to the audit record of the first call.
            var first = service.LogAudit(Signed(new LogAuditReq { UserAudit = audit, UserAction = new AuditactionLog { ActionName = "Open", ActionValue = "1" } }));
            var second = service.LogAudit(Signed(new LogAuditReq { UserAudit = audit, UserAction = new AuditactionLog { ActionName = "Save", ActionValue = "2" } }));
            Assert.Equal(first.AuditId, second.AuditId);

            var actions = service.FetchAuditActions(Signed(new FetchAuditLogReq { AuditId = first.AuditId }));
            Assert.Equal(new[] { "Open", "Save" }, actions.AuditActions.Select(a => a.ActionName));

            // The search takes the user name in its RC5-encrypted form.
            var sessions = service.SearchSystemAudit(Signed(new SearchAuditLogReq { UserName = SOLRANEX.Security.RC5DataEncryption.EncryptData(user.UserName) }));
            Assert.Equal(SuccessEnum.Success, sessions.Success);
            // Exactly one audit session is expected for the user, and it counts the two actions
            // logged above.
            Assert.Equal(2, Assert.Single(sessions.AuditLogs).AuditCounts);

            var details = service.SearchAuditDetailsLog(Signed(new SearchAuditDetailsLogReq()));
            Assert.Equal(SuccessEnum.Success, details.Success);
            Assert.Contains(details.AuditDetailsLog, d => d.UserName == user.UserName && d.ActionValue == "2");
        }

        [Fact]
        public void The_communication_SMS_and_system_event_logs_the_framework_writes_are_searched()
        {
            // A unique service name lets the search find this test's communication row among all
            // others.
            var service_ = "Test." + Guid.NewGuid().ToString("N");
            // Request and response are stored encrypted, while the assertion below compares them
            // with plain text, so the search has to answer them decrypted.
            LogManager.LogCommunicationMessage(null, null, SOLRANEX.Security.RC5DataEncryption.EncryptData("request"), SOLRANEX.Security.RC5DataEncryption.EncryptData("response"), 0, null, null, null, null, 0, null, null, 0, service_);
            // The random 9-digit tail after 20 gives a number that other runs are unlikely to
            // share.
            var mobile = "20" + new Random().Next(100000000, 999999999);
            LogManager.LogSMS(SMSAPIType.Vodafone, mobile, "hello", "SUCCESS");
            var eventText = "event " + Guid.NewGuid().ToString("N");
            LogManager.LogMessage(eventText, MessageEventTypes.Test);

            Assert.Contains(service.SearchCommunicationLog(Signed(new SearchCommunicationLogReq())).Logs, l => l.ServiceName == service_ && l.ExternalRequest == "request");
            Assert.Contains(service.SearchSmsLog(Signed(new SearchSmsLogReq())).SmsLogs, s => s.ToMobileNumber == mobile && s.SMS == "hello");
            var events = service.SearchSystemEventLog(Signed(new SearchSystemLogReq { DisplayLength = 1000 }));
            Assert.Contains(events.SystemLogs, e => e.EventData == eventText);

            // a search of the event files answers the events of its page's file (one file a page), not of the last file
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "logs-" + Guid.NewGuid().ToString("N"));
            // Three event files named 1_, 2_ and 3_ are written into today's yyyyMMdd folder under
            // SystemEventLOG. Each holds one entry whose EventData ends with its index.
            var day = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "SystemEventLOG", DateTime.Today.ToString("yyyyMMdd"))).FullName;
            foreach (var index in new[] { 1, 2, 3 })
                System.IO.File.WriteAllText(System.IO.Path.Combine(day, index + "_SystemEventLOG.txt"),
                    Newtonsoft.Json.JsonConvert.SerializeObject(new SystemLogOuterFileData { ID = index, EventData = "file " + index, EventDateTime = DateTime.Now }));
            // Reuses the stored PathToSaveLogs parameter when there is one. Saving keeps its Id,
            // so the finally block updates the same row.
            var parameter = SysConfigurationManager.GetConfParameter(ConfParameterConstants.PathToSaveLogs) ?? new ConfParameter { ParamName = ConfParameterConstants.PathToSaveLogs };
            parameter.ParamValue = folder;
            parameter.Id = ConfParameterDBHelper.SaveConfParameter(parameter);
            try
            {
                // DisplayStart 10 with DisplayLength 10 asks for page index 1, the second page.
                // With one file a page that is the second file, so exactly one entry comes back.
                var page = service.SearchSystemEventLog(Signed(new SearchSystemLogReq { EventType = (int)LogEventType.SystemEvent, DateTimeFrom = DateTime.Today, DateTimeTo = DateTime.Now.AddMinutes(1), DisplayStart = 10, DisplayLength = 10 }));
                var secondFile = System.IO.Directory.GetFiles(day)[1]; // the files in the order that the search reads them
                // A file named 2_SystemEventLOG.txt gives 2 before the underscore, and its entry's
                // EventData "file 2" gives 2 after the space.
                Assert.Equal(System.IO.Path.GetFileName(secondFile).Split('_')[0], Assert.Single(page.SystemLogs).EventData.Split(' ')[1]);
            }
            finally
            {
                // The log path is blanked again even when an assertion fails, so later searches do
                // not read the temporary folder.
                parameter.ParamValue = string.Empty;
                ConfParameterDBHelper.SaveConfParameter(parameter);
            }
        }

        [Fact]
        public void The_PWMS_log_searches_answer_what_the_wallet_system_answers()
        {
            Users.LastText("0");
            // The PWMS searches are only checked to succeed, and the communication search must
            // answer no rows.
            Assert.Equal(SuccessEnum.Success, service.SearchExceptionLogPWMS(Signed(new SearchExceptionLogReq { DisplayStart = "0", DisplayLength = "10" })).Success);
            var communication = service.CommunicationLogSearchPWMS(Signed(new CommunicationLogSearchPWMSReq()));
            Assert.Equal(SuccessEnum.Success, communication.Success);
            Assert.Empty(communication.Logs);
        }

        [Fact]
        public void LogBenefitError_and_the_exported_files_search_keep_their_rows()
        {
            var paymentId = Guid.NewGuid().ToString("N");
            Assert.Equal(SuccessEnum.Success, service.LogBenefitError(new BenefitErrorReq { Id = "1", PaymentId = paymentId, Error = "declined" }).Success);
            // The stored error is read back by a direct query on the BenefitError table, keyed by
            // the unique payment id.
            Assert.Equal("declined", DataAccess.QueryFirst<string>("SELECT \"Error\" FROM \"BenefitError\" WHERE \"PaymentId\" = @paymentId", new { paymentId }));

            ExportedFilesDownloadsDBHelper.SaveExportedFilesDownload(new ExportedFilesDownload { UserId = user.UserId, ExportFileName = "Report", CreateDate = DateTime.Now });
            var files = service.SearchExportedFilesDownloads(Signed(new SearchExportedFilesDownloadReq()));
            // Exactly one exported file row is expected from the search: the one saved just above.
            Assert.Equal("Report", Assert.Single(files.ExportedFilesDownloads).ExportFileName);
        }
            [Fact]
        public void FetchFraudReports_lists_the_bank_s_new_merchants_and_the_day_s_transactions()
        {
            var bankId = DataAccess.Insert(new Bank { Name = "FraudBank", IsActive = true, InsertionDate = DateTime.Now.AddDays(-1) }, "Id");
            var merchantRefId = (int)DataAccess.Insert(new Merchant { BankId = bankId, MerchantId = 123456, MerchantName = "Shop", CreationDate = DateTime.Now }, "MerchantRefId");
            // The merchant and the 5000 transaction are both stamped with the current time, so
            // they fall within a report date of today.
            DataAccess.Insert(new Transaction { MerchantRefId = merchantRefId, MerchantId = 123456, TerminalId = 777, Amount = 5000, Date = DateTime.Now, TxnTypeId = 1 }, "ID");

            var report = new SOLRANEX.ReportMangment.FetchFraudReports().ExecuteOperation(
                Signed(new FetchFraudReportReq { BankId = bankId, ReportDate = DateTime.Today, ReportType = ReportFileType.Both }));

            Assert.Equal(SuccessEnum.Success, report.Success);
            // The merchant report's text begins with the fixed C!~M!~ prefix followed by the new
            // merchant's id, while the transaction report only has to mention that id.
            Assert.StartsWith("C!~M!~123456", report.ReportData.Single(r => r.ReportType == SOLRANEX.Utilities.ReportType.Merchant).ReportLogs);
            Assert.Contains("123456", report.ReportData.Single(r => r.ReportType == SOLRANEX.Utilities.ReportType.Transaction).ReportLogs);
        }
    }
}
