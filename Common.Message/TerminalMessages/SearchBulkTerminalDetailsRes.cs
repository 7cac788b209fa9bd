/*
 * Returns the BulkTerminalDetails rows together with their BulkTerminalMaster, so one response
 * carries both, and a TotalCount set apart from the list.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchBulkTerminalDetailsRes : TransformResponseBase
    {
        public List<BulkTerminalDetails> BulkTerminalDetails { get; set; }
        public BulkTerminalMaster BulkTerminalMaster { get; set; }
        public int TotalCount { get; set; }
    }
}
