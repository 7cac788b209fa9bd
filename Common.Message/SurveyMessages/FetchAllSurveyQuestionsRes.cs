/*
 * Response carrying a list of SurveyQuestion records; unlike the search responses, it has no total
 * count.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class FetchAllSurveyQuestionsRes : TransformResponseBase
    {
        public List<SurveyQuestion> SurveyQuestions { get; set; }
    }
}
