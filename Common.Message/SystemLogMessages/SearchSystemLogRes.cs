/*
 * Returns SearchSystemLog rows in SystemLogs with a TotalCount set separately, so the count need
 * not equal the rows carried.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.SystemLogMessages
{
    public class SearchSystemLogRes : TransformResponseBase
    {
        public List<SearchSystemLog> SystemLogs { get; set; }
        public int TotalCount { get; set; }
    }
}
