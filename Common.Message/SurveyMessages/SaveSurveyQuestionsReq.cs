/*
 * Saves questions for survey SurveyId, with OrderQuestions sent as a single string rather than a
 * list.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class SaveSurveyQuestionsReq : TransformRequestBase
    {
        public long SurveyId { get; set; }
        public string OrderQuestions { get; set; }
    }
}
