/*
 * Returns Survey records in Surveys plus a TotalCount set independently of the list, the same
 * shape as the other search responses here.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class SearchSurveyRes : TransformResponseBase
    {
        public List<Survey> Surveys { get; set; }
        public int TotalCount { get; set; }
    }
}
