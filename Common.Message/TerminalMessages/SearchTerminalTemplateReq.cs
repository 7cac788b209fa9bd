/*
 * Request filtering terminal templates by name, type and bank, with unset filters left null;
 * DisplayStart and DisplayLength default to 0 when not assigned.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SearchTerminalTemplateReq : TransformRequestBase
    {
        public string TemplateName { get; set; }
        public int? TerminalTypeId { get; set; }
        public long? BankId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
