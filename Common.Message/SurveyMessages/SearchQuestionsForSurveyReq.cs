/*
 * Searches by QuestionTitle text; DisplayStart and DisplayLength are plain ints, so they default
 * to zero when the sender leaves them unset.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class SearchQuestionsForSurveyReq : TransformRequestBase
    {
        public string QuestionTitle { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
