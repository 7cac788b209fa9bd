/*
 * Replaces a survey's question list and order using a pipe-separated string of question ids.
 * Existing links whose question id is missing from the string are deleted. Each listed id is then
 * saved with its position as its order, updating an existing link or creating a new one. A null
 * string removes every link of the survey.
 */
using SOLRANEX.DBHelper;
using Common.DbPropertyLayer;
using System;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.SurveyManagement
{
    public class SaveSurveyQuestions: SaveSurveyQuestions<SaveSurveyQuestionsReq, SaveSurveyQuestionsRes>
    { }

    public class SaveSurveyQuestions<T, R> : TransformOperationBase<T, R>
        where T : SaveSurveyQuestionsReq, new()
        where R : SaveSurveyQuestionsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (requestParameter.OrderQuestions != null)
            {
                List<String> orderList = requestParameter.OrderQuestions.Split('|').ToList();
                List<SurveyQuestion> allSurveyQuestions = SurveyQuestionsDBHelper.GetAllSurveyQuestions(requestParameter.SurveyId);

                // Matching is done on strings, so an existing question 7 survives only if the list
                // holds exactly "7". An empty string splits into a single empty element and
                // therefore deletes every existing link.
                IEnumerable<SurveyQuestion> deletedSurveyQuestions = allSurveyQuestions
                    .Where(s => orderList.All(x => x != s.QuestionId.ToString()));
                if (deletedSurveyQuestions.Count() > 0)
                {
                    foreach (SurveyQuestion deletedSurveyQuestion in deletedSurveyQuestions)
                    {
                        SurveyQuestionsDBHelper.DeleteSurveyQuestions(deletedSurveyQuestion.Id);
                    }
                }

                // The loop stops before the last split element. For example, "5|3|" splits into
                // "5", "3" and "", which saves orders 0 and 1, and the empty tail, which
                // Convert.ToInt32 would reject, is never parsed.
                for (int i = 0; i < orderList.Count - 1; i++)
                {
                    SurveyQuestion surveyQuestion = allSurveyQuestions.Find(s => s.QuestionId == Convert.ToInt32(orderList[i]));
                    if (surveyQuestion != null)
                        surveyQuestion.QuestionOrder = i;
                    else
                        surveyQuestion = new SurveyQuestion()
                        {
                            QuestionId = Convert.ToInt32(orderList[i]),
                            QuestionOrder = i,
                            SurveyId = requestParameter.SurveyId
                        };

                    SurveyQuestionsDBHelper.SaveSurveyQuestions(surveyQuestion);
                }
            }
            else
            {
                SurveyQuestionsDBHelper.DeleteSurveyQuestionsBySurveyId(requestParameter.SurveyId);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
