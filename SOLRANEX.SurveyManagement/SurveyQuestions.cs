/*
 * Turns the flat question rows returned by SurveyDBHelper.GetLastSurveyQuestions into a list of
 * questions, each holding its own answers. Each row pairs one question with one optional answer.
 * When the helper returns null or no rows, the response comes back with Questions unset.
 */
using Common.DbPropertyLayer;
using Common.Message.SurveyManagement;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.SurveyManagement
{
    /// <summary>
    /// Binds the generic operation to the standard request and response message types.
    /// </summary>
    public class SurveyQuestions : SurveyQuestions<SurveyQuestionsReq, SurveyQuestionsRes>
    {
    }

    public class SurveyQuestions<T, R> : SOLRANEXOperationBase<T, R>
       where T : SurveyQuestionsReq, new()
       where R : SurveyQuestionsRes, new()
    {
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();
            List<SurveyQuestionsResponse> surveyQuestions = SurveyDBHelper.GetLastSurveyQuestions();
            if (surveyQuestions != null && surveyQuestions.Any())
            {

                response.Questions = new List<Question>();
                // Rows are grouped by question id, and the title and type come from the first row
                // of each group. Groups keep the order in which each id first appears. For
                // example, rows (Q1,A1), (Q1,A2), (Q2,no answer) give Q1 then Q2.
                var grouped = surveyQuestions.GroupBy(s => s.SurveyQuestionId)
                    .Select(s => new { SurveyQuestionId = s.First().SurveyQuestionId, QuestionTitle = s.First().QuestionTitle, QuestionTitleAr = s.First().QuestionTitleAr, QuestionType = s.First().QuestionType });
                if (grouped != null)
                {
                    grouped.ToList().ForEach(s =>
                    {
                        // Answers are found by scanning every row again for each question. Rows
                        // with no answer id are skipped, so in the example Q1 gets two answers and
                        // Q2 gets an empty list rather than null.
                        response.Questions.Add(new Question
                        {
                            SurveyQuestionId = s.SurveyQuestionId,
                            QuestionTitle = s.QuestionTitle,
                            QuestionTitleAR = s.QuestionTitleAr,
                            QuestionType = s.QuestionType,
                            QuestionAnswers = surveyQuestions.Where(d => d.SurveyQuestionId == s.SurveyQuestionId && d.QuestionsAnswerId.HasValue).Select(d => new QuestionAnswer
                            {
                                QuestionsAnswerId = d.QuestionsAnswerId.GetValueOrDefault(),
                                QuestionAnswerValue = d.QuestionAnswer,
                                QuestionAnswerValueAR = d.QuestionAnswerAR
                            }).ToList()
                        });
                    });
                }
                return response;
            }
            return response;
        }

    }
}
