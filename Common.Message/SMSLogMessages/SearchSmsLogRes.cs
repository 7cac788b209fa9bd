/*
 * SMS log search result: SmsLogReport rows plus a TotalCount that nothing here ties to how many
 * rows are returned.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.SMSLogMessages
{
    public class SearchSmsLogRes : TransformResponseBase
    {
        public List<SmsLogReport> SmsLogs { get; set; }
        public int TotalCount { get; set; }
    }
}
