/*
 * Searches survey questions and can also export the results as CSV. Execute runs the database
 * search on a background task. For a normal search it waits and returns the rows with a total
 * count. For an export it returns at once, and the task goes on to call CallGetAndSaveExportFile
 * with the filled response.
 */
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;
using SOLRANEX.DBHelper;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Common.Constants;

namespace SOLRANEX.SurveyManagement
{
    public class SearchQuestionsForSurvey : SearchQuestionsForSurvey<SearchQuestionsForSurveyReq, SearchQuestionsForSurveyRes>
    { }

    public class SearchQuestionsForSurvey<T, R> : TransformOperationBase<T, R>
        where T : SearchQuestionsForSurveyReq, new()
        where R : SearchQuestionsForSurveyRes, new()
    {
        public override String ReportFileName => "QuestionsForSurveyReport";

        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task task = Task.Run(() =>
            {
                int totalCount = 0;
                responseParameter.Surveys = QuestionsForSurveyDBHelper.SearchQuestionsForSurvey(requestParameter);
                if (responseParameter.Surveys.Count > 0)
                {
                    // The total is read from the first row, and an empty result leaves it at zero.
                    totalCount = responseParameter.Surveys.First().TotalCount;
                }
                responseParameter.TotalCount = totalCount;

                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            // For exports, Success is set before the search finishes, so the response the caller
            // gets may not yet hold the rows or the total.
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }
            responseParameter.Success = SuccessEnum.Success;
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            StringBuilder sb = new StringBuilder();

            // The type column prints the SurveyQuestionType member name, or the plain number when
            // the value matches no member.
            var recordsIndex = responseParameter.Surveys.Select(u => new
            {
                u.Id,
                u.QuestionTitle,
                u.QuestionTitleAr,
                QuestionType= (SurveyQuestionType)u.QuestionType
            });

            sb.AppendLine("Ticket_No,QuestionTitle,QuestionTitleAr,AnswerType");

            if (recordsIndex.Any() && recordsIndex.ToList().Count > 0)
            {
                int recordNumber = 0;
                foreach (var record in recordsIndex)
                {
                    recordNumber = recordNumber + 1;
                    sb.AppendLine($"{record.Id},{EscapeCsv(record.QuestionTitle)},{EscapeCsv(record.QuestionTitleAr)},{record.QuestionType}");
                }
            }

            // Removes every '=' that directly follows a comma anywhere in the text. Quoted fields
            // begin with a quote, so they are not affected.
            return sb.Replace(",=", ",");
        }
        /// <summary>
        /// A leading =, +, -, @, tab or carriage return gets an apostrophe prefix and inner quotes
        /// are doubled, so =1+1 becomes "'=1+1" and a"b becomes "a""b". Null is treated as empty
        /// and becomes "".
        /// </summary>
        private static string EscapeCsv(string value)
        {
            value = value ?? string.Empty;
            if (value.Length > 0 && "=+-@\t\r".IndexOf(value[0]) >= 0) value = "'" + value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
