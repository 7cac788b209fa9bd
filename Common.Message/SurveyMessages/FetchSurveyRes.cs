/*
 * Returns a single Survey record, the same type that SearchSurveyRes returns in a list.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class FetchSurveyRes : TransformResponseBase
    {
        public Survey Survey { get; set; }
    }
}
