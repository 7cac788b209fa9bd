/*
 * Returns the terminals as a list of Terminal records, with no separate total count.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchAllTerminalRes : TransformResponseBase
    {
        public List<Terminal> Terminals { get; set; }
    }
}
