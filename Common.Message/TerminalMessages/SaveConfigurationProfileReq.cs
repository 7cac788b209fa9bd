/*
 * Saves a configuration profile whose values arrive as one FormData string, with the user's id,
 * name, IP address and session identifier; the three nullable DateTime fields stay null when not
 * supplied.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SaveConfigurationProfileReq : TransformRequestBase
    {
        public string FormData { get; set; }
        public string IPAddress { get; set; }
        public bool IsUpdateNow { get; set; }
        public string SessionIdentifier { get; set; }
        public DateTime? TimeFrom { get; set; }
        public DateTime? TimeTo { get; set; }
        public DateTime? UpdateStartDate { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
    }
}
