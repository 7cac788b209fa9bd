/*
 * Saves a survey question and reconciles its answer options with the list the caller sends. The
 * question is saved first so that its id is known. For an existing question, stored answers
 * missing from the request are deleted, and then every request answer with a negative id is
 * inserted under that question.
 */
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.SurveyManagement
{
    public class SaveQuestionsForSurvey : SaveQuestionsForSurvey<SaveQuestionsForSurveyReq, SaveQuestionsForSurveyRes>
    { }

    public class SaveQuestionsForSurvey<T, R> : TransformOperationBase<T, R>
        where T : SaveQuestionsForSurveyReq, new()
        where R : SaveQuestionsForSurveyRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The id returned here becomes the parent key for the newly added answers below, so
            // this save must come first.
            responseParameter.Id = QuestionsForSurveyDBHelper.SaveQuestionsForSurvey(requestParameter.QuestionForSurvey);

            // Only a question that already had a positive id can have stored answers to prune, so
            // a new question skips this step.
            if (requestParameter.QuestionForSurvey.Id > 0)
            {
                List<long> deleteQuestionsForSurvey = QuestionsAnswerForSurveyDBHelper.GetQuestionsAnswerForSurveyByQuestionsForSurveyId(requestParameter.QuestionForSurvey.Id)
                              .Where(s => !requestParameter.QuestionsAnswerForSurvey.Where(q => q.Id == s.Id).Any())
                             .Select(s => s.Id).ToList();

                if (deleteQuestionsForSurvey.Count > 0)
                {
                    foreach (long id in deleteQuestionsForSurvey)
                    {
                        QuestionsAnswerForSurveyDBHelper.DeleteQuestionsAnswerForSurvey(id);
                    }
                }
            }

            // Negative ids mark answers not yet stored, and answers with positive ids are neither
            // saved nor changed here. For example, answers with ids 4, -1 and -2 insert only the
            // last two.
            if (requestParameter.QuestionsAnswerForSurvey.Where(s => s.Id < 0).Count() > 0)
            {
                foreach (var questionsAnswerForSurvey in requestParameter.QuestionsAnswerForSurvey.Where(s => s.Id < 0))
                {
                    questionsAnswerForSurvey.QuestionsForSurveyId = responseParameter.Id;
                    QuestionsAnswerForSurveyDBHelper.SaveQuestionsAnswerForSurvey(questionsAnswerForSurvey);
                }
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
