/*
 * Carries TerminalSearchModel rows with three independent int tallies: TotalCount, UpdatedCount
 * and NotUpdatedCount. Nothing here ties the tallies to the list or to each other.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchUpdateTerminalStateRes : TransformResponseBase
    {
        public int NotUpdatedCount { get; set; }
        public List<TerminalSearchModel> Terminals { get; set; }
        public int TotalCount { get; set; }
        public int UpdatedCount { get; set; }
    }
}
