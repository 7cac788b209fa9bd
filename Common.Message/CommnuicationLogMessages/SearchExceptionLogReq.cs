/*
 * Exception log search request with date range, paging and sort settings; every field, page
 * numbers included, is a string, so callers pass numbers as text.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.CommnuicationLogMessages
{
    public class SearchExceptionLogReq : TransformRequestBase
    {
        public string CurrentPage { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string DisplayLength { get; set; }
        public string DisplayStart { get; set; }
        public string SortCol { get; set; }
        public string SortDir { get; set; }
    }
}
