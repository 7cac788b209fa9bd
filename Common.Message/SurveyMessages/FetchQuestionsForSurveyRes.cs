/*
 * Returns one QuestionsForSurvey record together with a QuestionsAnswerForSurvey list; the record
 * is the same type FetchAllQuestionsForSurveyRes lists.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class FetchQuestionsForSurveyRes : TransformResponseBase
    {
        public QuestionsForSurvey QuestionForSurvey { get; set; }
        public List<QuestionsAnswerForSurvey> QuestionsAnswerForSurvey { get; set; }
    }
}
