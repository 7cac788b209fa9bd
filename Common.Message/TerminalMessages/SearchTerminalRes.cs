/*
 * Response returning terminal search rows in two separate lists of the same TerminalSearchModel
 * type, Terminals and TerminalsGrid, plus a TotalCount.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchTerminalRes : TransformResponseBase
    {
        public List<TerminalSearchModel> Terminals { get; set; }
        public List<TerminalSearchModel> TerminalsGrid { get; set; }
        public int TotalCount { get; set; }
    }
}
