/*
 * Searches SMS logs and exports them as a comma-separated report. Execute runs
 * SmsLogDBHelper.SearchSmsLogs on a background task, takes the total from the first row and calls
 * CallGetAndSaveExportFile only for exports. GetExportFile projects each SMS into six columns and
 * quotes the message text.
 */
using Common.Message.SMSLogMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.LogManagement
{
    /// <summary>
    /// Search SMS Logs
    /// </summary>
    public class SearchSmsLog : SearchSmsLog<SearchSmsLogReq, SearchSmsLogRes> { }

    /// <summary>
    /// Search SMS Logs
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="R"></typeparam>
    public class SearchSmsLog<T, R> : TransformOperationBase<T, R>
        where T : SearchSmsLogReq, new()
        where R : SearchSmsLogRes, new()
    {
        /// <summary>
        /// Report File Name
        /// </summary>
        public override string ReportFileName { get { return "SMSLogReport"; } }

        /// <summary>
        /// Is Apply Unicode
        /// </summary>
        public override bool IsApplyUnicode { get { return false; } }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // For exports Execute returns without waiting, so Success is reported while the search
            // and export may still be running.
            var interceptLogTask = Task.Run(() =>
            {
            int totalCount = 0;
            responseParameter.SmsLogs = SmsLogDBHelper.SearchSmsLogs(requestParameter);
            // SmsLogs must not be null here. A non-empty result supplies the total from its first
            // row; otherwise the total stays 0.
            if (responseParameter.SmsLogs.Count > 0)
            {
                totalCount = responseParameter.SmsLogs.First().TotalCount;
            }
            responseParameter.TotalCount = totalCount;

            if (requestParameter.IsForExport)
            {
                CallGetAndSaveExportFile(requestParameter, responseParameter);
            }
            });

            if (!requestParameter.IsForExport)
            {
                // A non-export search blocks until the rows and total are set. Any exception
                // surfaces from Wait as an AggregateException.
                interceptLogTask.Wait();
            }

            responseParameter.Success = SuccessEnum.Successful;
        }

        /// <summary>
        /// Get Export File
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        /// <returns></returns>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // The SMS text is wrapped in double quotes so commas inside a message stay in one CSV
            // field. The other columns are written unquoted. SmsLogs must be non-null, or Select
            // throws.
            var results = responseParameter.SmsLogs.Select(s => new
            {
                Date = s.DateTime,
                Mobile_Number = s.ToMobileNumber,
                Status = s.Status,
                Gateway = s.API,
                Bank = s.BankName,
                SMS = '"' + s.SMS + '"'
            });


            StringBuilder exportStringSB = new StringBuilder();
            exportStringSB.AppendLine("Date,Mobile_Number,Status,Gateway,Bank,SMS");
            // With no rows only the header line is returned.
            if (results.Any() && results.ToList().Count > 0)
            {
                var exportCounter = 0;
                foreach (var item in results)
                {
                    exportCounter++;

                    exportStringSB.AppendLine(string.Format("{0},{1},{2},{3},{4},{5}",
                        item.Date,
                        item.Mobile_Number,
                        item.Status,
                        item.Gateway,
                        item.Bank,
                        item.SMS));
                }
            }
            return exportStringSB;
        }
    }
}
