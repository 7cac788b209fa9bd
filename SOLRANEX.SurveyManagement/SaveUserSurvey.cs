/*
 * Records one user's answers to a survey as a header row plus one detail row for each accepted
 * answer. It reads the survey's question rows using the first answered question, groups them into
 * questions with their allowed option ids, and filters the submitted answers against those. Only
 * then does it write the header and its details. If nothing valid remains it throws instead of
 * saving, and on success it returns an empty response.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.SurveyManagement;
using Framework.Core;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.SurveyManagement
{
    public class SaveUserSurvey : SaveUserSurvey<SaveUserSurveyRequest, SaveUserSurveyResponse>
    { }

    public class SaveUserSurvey<T, R> : SOLRANEXOperationBase<T, R>
        where T : SaveUserSurveyRequest, new()
        where R : SaveUserSurveyResponse, new()
    {
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();

            UserProfileSurveysAnswer userProfileSurveysAnswer = null;
            List<UserProfileSurveysAnswerDetail> userProfileSurveysAnswerDetails = new List<UserProfileSurveysAnswerDetail>();
            if (requestParameter.AnswerQuestions != null && requestParameter.AnswerQuestions.Any())
            {
                #region "Fetch SurveyQuestion Data By SurveyQuestionId And Convert To UserProfileSurveysAnswer"

                // Only the first answer's question id is used for the lookup, and every other
                // answer is matched against the rows this single call returns.
                long surveyQuestionId = requestParameter.AnswerQuestions.First().SurveyQuestionId;

                List<SurveyQuestionsResponse> surveyQuestionsResponses = SurveyDBHelper.GetSurveyQuestionsBySurveyQuestionId(surveyQuestionId);

                if (surveyQuestionsResponses != null && surveyQuestionsResponses.Any())
                {
                    List<Question> questions = new List<Question>();

                    // Rows repeat a question once for each answer option, so grouping by
                    // SurveyQuestionId yields one entry per question, whose type is taken from its
                    // first row.
                    var surveyDataGroups = surveyQuestionsResponses.GroupBy(s => s.SurveyQuestionId).Select(
                       s => new
                       {
                           SurveyQuestionId = s.First().SurveyQuestionId,

                           QuestionTitle = s.First().QuestionTitle,

                           QuestionTitleAr = s.First().QuestionTitleAr,

                           QuestionType = s.First().QuestionType
                       });

                    if (surveyDataGroups != null)
                    {
                        // Rows with no QuestionsAnswerId add no option, so a question that has
                        // none gets an empty QuestionAnswers list.
                        surveyDataGroups.ToList().ForEach(s => questions.Add(
                                 new Question
                                 {
                                     SurveyQuestionId = s.SurveyQuestionId,

                                     QuestionType= s.QuestionType,

                                     QuestionAnswers = surveyQuestionsResponses.Where
                                                                                (d => (d.SurveyQuestionId == s.SurveyQuestionId) && (d.QuestionsAnswerId.HasValue))
                                                                                .Select(d=> new QuestionAnswer
                                                                                { 
                                                                                    QuestionsAnswerId= (Int64) d.QuestionsAnswerId
                                                                                }).ToList()

                                 })
                            );
                    }

                    // The header takes its SurveyId from the first returned row and stamps the
                    // local time. Its Id is filled in only after it is saved below.
                    userProfileSurveysAnswer = new UserProfileSurveysAnswer
                    {
                        CreateDate = DateTime.Now,

                        SurveyId = surveyQuestionsResponses.First().SurveyId,

                        UserId = requestParameter.UserProfileId
                    };

                    foreach (AnswerQuestion answerQuestion in requestParameter.AnswerQuestions)
                    {

                        // Answers for questions that are not in the fetched set are dropped
                        // without any error.
                        Question question = questions.FirstOrDefault(s => s.SurveyQuestionId == answerQuestion.SurveyQuestionId);

                        if (question != null)
                        {
                            // Select-type questions store one detail for each chosen option id.
                            // Any other type stores its text value instead, and a blank or
                            // whitespace value adds nothing.
                            if (question.QuestionType == (int)SurveyQuestionType.MultipleSelect || question.QuestionType == (int)SurveyQuestionType.SingleSelect)
                            {
                                if (answerQuestion.QuestionAnswerIds != null && answerQuestion.QuestionAnswerIds.Any())
                                {
                                    if (question.QuestionAnswers != null)
                                    {
                                        // Only ids that are real options of this question are
                                        // kept, in the question's own option order. For example,
                                        // options 10, 11 and 12 with submitted ids 11, 99 and 11
                                        // give a single detail for 11.
                                        IEnumerable<long> questionAnswerIds = question.QuestionAnswers.Where(s => answerQuestion.QuestionAnswerIds.Contains(s.QuestionsAnswerId))
                                                 .Select(s => s.QuestionsAnswerId);

                                        if (questionAnswerIds != null && questionAnswerIds.Any())
                                        {
                                            foreach (long questionAnswerId in questionAnswerIds.ToList())
                                            {
                                                userProfileSurveysAnswerDetails.Add(new UserProfileSurveysAnswerDetail
                                                {
                                                    SurveyQuestionId = answerQuestion.SurveyQuestionId,

                                                    QuestionsAnswerForSurveyId = questionAnswerId
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(answerQuestion.QuestionAnswerValue))
                            {
                                userProfileSurveysAnswerDetails.Add(new UserProfileSurveysAnswerDetail
                                {
                                    SurveyQuestionId = answerQuestion.SurveyQuestionId,

                                    AnswerValue = answerQuestion.QuestionAnswerValue
                                });
                            }
                        }
                    }


                }
                #endregion 
            }

            // Requiring at least one detail means that a request whose answers all fail the checks
            // above, or whose question rows come back empty, reaches the exception rather than a
            // header-only save.
            if (userProfileSurveysAnswer != null && userProfileSurveysAnswerDetails != null && userProfileSurveysAnswerDetails.Any())
            {
                // The header is saved first because each detail needs its returned id as
                // UserProfileSurveysAnswerId.
                userProfileSurveysAnswer.Id = UserProfileSurveysAnswerDBHelper.SaveUserProfileSurveysAnswer(userProfileSurveysAnswer);

                foreach (UserProfileSurveysAnswerDetail userProfileSurveysAnswerDetail in userProfileSurveysAnswerDetails)
                {
                    userProfileSurveysAnswerDetail.UserProfileSurveysAnswerId = userProfileSurveysAnswer.Id;

                    UserProfileSurveysAnswerDetailDBHelper.SaveUserProfileSurveysAnswerDetail(userProfileSurveysAnswerDetail);
                }
            }
            else
            {
                // This is also reached when AnswerQuestions is null or empty, because no header is
                // built in that case.
                throw new SOLRANEXSystemException(MwServerConstants.InvalidSurveyData);
            }

            // The response carries no data, so reaching this line means the answers were stored.
            return response;
        }
    }
}
