/*
 * Returns BulkTerminalMaster records with a separate TotalCount that need not equal the list's
 * length.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchBulkTerminalMasterRes : TransformResponseBase
    {
        public List<BulkTerminalMaster> BulkTerminalMasters { get; set; }
        public int TotalCount { get; set; }
    }
}
