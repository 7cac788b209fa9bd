/*
 * Returns SearchConfigHistory entries in ChangeActions plus a TotalCount that is set apart from
 * the list's length.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchConfigHistoryRes : TransformResponseBase
    {
        public List<SearchConfigHistory> ChangeActions { get; set; }
        public int TotalCount { get; set; }
    }
}
