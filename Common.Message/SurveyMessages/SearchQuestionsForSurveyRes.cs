/*
 * Returns matching QuestionsForSurvey records in a list named Surveys, with a separate TotalCount
 * that need not equal the list's length.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class SearchQuestionsForSurveyRes : TransformResponseBase
    {
        public List<QuestionsForSurvey> Surveys { get; set; }
        public int TotalCount { get; set; }
    }
}
