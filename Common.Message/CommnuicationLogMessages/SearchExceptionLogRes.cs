/*
 * Result of an exception log search: ExceptionLog entries plus a separate TotalCount; the list
 * stays null unless filled.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.CommnuicationLogMessages
{
    public class SearchExceptionLogRes : TransformResponseBase
    {
        public List<ExceptionLog> Logs { get; set; }
        public int TotalCount { get; set; }
    }
}
