/*
 * Asks for file FileId of terminal NodeId, with nullable ConfigId and TemplateId left null when
 * not supplied.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchTerminalFileReq : TransformRequestBase
    {
        public int? ConfigId { get; set; }
        public int FileId { get; set; }
        public long NodeId { get; set; }
        public int? TemplateId { get; set; }
    }
}
