/*
 * Response carrying SearchTerminalTemplate rows and a TotalCount; the list stays null until a
 * producer assigns it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchTerminalTemplateRes : TransformResponseBase
    {
        public List<SearchTerminalTemplate> TerminalTemplates { get; set; }
        public int TotalCount { get; set; }
    }
}
