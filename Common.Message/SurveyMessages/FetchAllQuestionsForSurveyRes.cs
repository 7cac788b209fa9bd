/*
 * Response carrying a list of QuestionsForSurvey records in the property QuestionForSurvey; the
 * list is null until assigned.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class FetchAllQuestionsForSurveyRes : TransformResponseBase
    {
        public List<QuestionsForSurvey> QuestionForSurvey { get; set; }
    }
}
