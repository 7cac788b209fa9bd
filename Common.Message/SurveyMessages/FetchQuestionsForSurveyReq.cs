/*
 * Asks for a single survey question record by its long Id, which defaults to zero if unset.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class FetchQuestionsForSurveyReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
