/*
 * Filters surveys by Title and a nullable IsActive, where null leaves the flag unset rather than
 * forcing false; DisplayStart and DisplayLength default to zero.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.SurveyMessages
{
    public class SearchSurveyReq : TransformRequestBase
    {
        public string Title { get; set; }
        public bool? IsActive { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
