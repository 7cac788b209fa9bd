/*
 * Holds one answer within a user's survey response: the survey question id, an answer id that may
 * be null, and an AnswerValue string.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class UserProfileSurveysAnswerDetail
    {
        public long Id { get; set; }
        public long UserProfileSurveysAnswerId { get; set; }
        public long SurveyQuestionId { get; set; }
        public long? QuestionsAnswerForSurveyId { get; set; }
        public string AnswerValue { get; set; }
    }
}
