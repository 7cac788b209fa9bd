/*
 * Saves a list of TerminalFile records for terminal NodeId under ConfigurationProfileId, with a
 * nullable TemplateId and the same user id, name, IP address and session fields as
 * SaveConfigurationProfileReq.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SaveTerminalFileReq : TransformRequestBase
    {
        public int ConfigurationProfileId { get; set; }
        public List<TerminalFile> Files { get; set; }
        public string IPAddress { get; set; }
        public long NodeId { get; set; }
        public string SessionIdentifier { get; set; }
        public int? TemplateId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
    }
}
