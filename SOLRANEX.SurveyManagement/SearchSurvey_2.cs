/*
 * Runs a survey search on a background task and, for export requests, also produces a CSV of the
 * results. Execute fills Surveys and TotalCount from SurveyDBHelper.SearchSurvey. A normal search
 * waits for that task to finish. An export request returns without waiting, and the task calls
 * CallGetAndSaveExportFile once the data is loaded. GetExportFile turns the loaded Surveys into
 * CSV text.
 */
using Common.Message;
using Common.Message.SurveyMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.SurveyManagement
{
    public class SearchSurvey<T, R> : TransformOperationBase<T, R>
       where T : SearchSurveyReq, new()
       where R : SearchSurveyRes, new()
    {
        public override string ReportFileName
        {
            get { return "SurveyReport"; }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task getSearchSurveyDataTask = Task.Run(() =>
            {
                var totalCount = 0;
                responseParameter.Surveys = SurveyDBHelper.SearchSurvey(requestParameter);
                if (responseParameter.Surveys.Count > 0) {
                    // The total is read from the first row, so an empty result leaves TotalCount
                    // at 0.
                    totalCount = responseParameter.Surveys.First().TotalCount;
                }
                responseParameter.TotalCount = totalCount;
                if (requestParameter.IsForExport) CallGetAndSaveExportFile(requestParameter, responseParameter);
            });
            // For exports the task keeps running after Execute returns, so Surveys and TotalCount
            // may still be unset when Success is marked true.
            if (!requestParameter.IsForExport) getSearchSurveyDataTask.Wait();
            responseParameter.Success = SuccessEnum.True;
        }
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            StringBuilder exportCsv = new StringBuilder();
            // The date is wrapped in quotes because its format contains a comma, as in "Monday, 01
            // January 2024 10:00:00", which would otherwise split the column.
            var exportdata = responseParameter.Surveys.Select(u => new
            {
                SurveyID = u.Id,
                Date = "\"" + u.CreateDate.ToString("dddd, dd MMMM yyyy HH:mm:ss") + "\"",
                Title = EscapeCsv(u.Title),
                Active = u.IsActive ? "Active" : "Non Active"
            });
            exportCsv.AppendLine("Ticket_No,Date,Title,Active");
            if (exportdata.Any() && exportdata.ToList().Count > 0)
            {
                int count = 0;
                foreach (var item in exportdata)
                {
                    count = count + 1;
                    exportCsv.AppendLine($"{ item.SurveyID},{ item.Date},{ item.Title},{ item.Active}");
                }
            }
            // This applies to the whole buffer, so a field starting with '=' right after a comma
            // loses that sign; for example a,=b becomes a,b.
            return exportCsv.Replace(",=", ",");
        }
        private static string EscapeCsv(string value)
        {
            value = value ?? string.Empty;
            // A value starting with a formula character gets a leading apostrophe, so =SUM(A1) is
            // written as '=SUM(A1) and spreadsheets show it as text; null becomes an empty quoted
            // field.
            if (value.Length > 0 && "=+-@\t\r".IndexOf(value[0]) >= 0) value = "'" + value;
            // Embedded quotes are doubled inside the quoted field, so He said "hi" becomes "He
            // said ""hi""".
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
