/*
 * Searches audit log sessions and builds a comma-separated report from them. Execute decrypts the
 * user-name filter, queries AuditsDBHelper.SearchAudits, copies the total count from the first row
 * and then calls CallGetAndSaveExportFile, all inside one background task. GetExportFile turns
 * each session into four columns: user name, start time, a rounded duration from WrapDuration, and
 * action count. It writes one line per session under a fixed header.
 */
using Common.Message.AuditLogMessagess;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.LogManagement
{
    /// <summary>
    /// Search System Audit
    /// </summary>
    public class SearchSystemAudit : SearchSystemAudit<SearchAuditLogReq, SearchAuditLogRes> { }

    /// <summary>
    /// Search System Audit
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="R"></typeparam>
    public class SearchSystemAudit<T, R> : TransformOperationBase<T, R>
        where T : SearchAuditLogReq, new()
        where R : SearchAuditLogRes, new()
    {
        /// <summary>
        /// Report File Name
        /// </summary>
        public override string ReportFileName { get { return "AuditLogReport"; } }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The search runs on a thread-pool task. When IsForExport is true, Execute returns
            // without waiting, so Success is set while the search and export may still be running,
            // and any exception stays inside the task.
            var interceptLogTask = Task.Run(() =>
            {
            int totalCounts = 0;

            if (!string.IsNullOrWhiteSpace(requestParameter.UserName))
            {
                // A non-blank UserName filter is overwritten in the request object itself with its
                // RC5DataEncryption.DecryptData result, and the query then uses that value.
                requestParameter.UserName = RC5DataEncryption.DecryptData(requestParameter.UserName);
            }

            responseParameter.AuditLogs = AuditsDBHelper.SearchAudits(requestParameter);

            if (responseParameter.AuditLogs.Count > 0)
            {
                // The total is read from the first row's TotalCount field. With no rows it stays
                // 0.
                totalCounts = responseParameter.AuditLogs.First().TotalCount;
            }

            responseParameter.TotalCount = totalCounts;

            // Unlike the SMS and communication searches below, this call is made whether or not
            // IsForExport is set.
            CallGetAndSaveExportFile(requestParameter, responseParameter);
            });

            if (!requestParameter.IsForExport)
            {
                // An on-screen search needs the rows before returning, so the task is awaited
                // here. An exception thrown inside it surfaces from Wait wrapped in an
                // AggregateException.
                interceptLogTask.Wait();
            }

            responseParameter.Success = SuccessEnum.Successful;
        }

        /// <summary>
        /// Get Export File String
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        /// <returns></returns>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var results = from e in responseParameter.AuditLogs
                          select new
                          {
                              // The user name passes through
                              // GlobalExtensions.UnicodeSpecialCharacters here and again when the
                              // line is written below.
                              User_Name = GlobalExtensions.UnicodeSpecialCharacters(e.UserName),
                              Session_Start_Time = e.MinActionDate,
                              Session_Duration = WrapDuration(e.MaxActionDate, e.MinActionDate),
                              Actions_Count = e.AuditCounts
                          };

            var exportStringSB = new StringBuilder();
            // The header names the four columns that each row line fills in this order.
            exportStringSB.AppendLine("User_Name,Session_Start_Time,Session_Duration,Actions_Count");
            if (results != null)
            {
                var exportCounter = 0;
                foreach (var item in results)
                {
                    exportCounter++;
                    exportStringSB.AppendLine(string.Format("{0},{1},{2},{3}",
                        GlobalExtensions.UnicodeSpecialCharacters(item.User_Name),
                        item.Session_Start_Time,
                        item.Session_Duration,
                        item.Actions_Count));
                }
            }
            return exportStringSB;
        }

        /// <summary>
        /// Turns the gap between the last and first action into a coarse label, flooring within
        /// each unit. For example, 45 s or exactly 60 s gives "1 minute", 150 s gives "2 minutes.",
        /// 90 min gives "1 hour", 150 min gives "2 hours.", 30 h gives "1 day." and 50 h gives "2
        /// days.". A negative gap also falls into the first branch.
        /// </summary>
        private string WrapDuration(DateTime maxDate, DateTime minDate)
        {
            var percisionDuration = maxDate - minDate;

            if (percisionDuration.TotalSeconds <= 60)
            {
                return "1 minute";
            }
            else if (percisionDuration.TotalMinutes < 60)
            {
                return System.Math.Floor(percisionDuration.TotalMinutes) + " minutes.";
            }
            else if (percisionDuration.TotalMinutes < 120)
            {
                return "1 hour";

            }
            else if (percisionDuration.TotalHours < 24)
            {
                return System.Math.Floor(percisionDuration.TotalHours) + " hours.";
            }
            else if (percisionDuration.TotalHours < 48)
            {
                return "1 day.";
            }
            else
            {
                return System.Math.Floor(percisionDuration.TotalDays) + " days.";
            }
        }
    }
}
