/*
 * Returns one TerminalTemplate, the name of its terminal type, and a list of
 * TerminalAssignedTemplate records.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchTerminalTemplateRes : TransformResponseBase
    {
        public List<TerminalAssignedTemplate> AssignedTerminals { get; set; }
        public TerminalTemplate Template { get; set; }
        public string TerminalTypeName { get; set; }
    }
}
