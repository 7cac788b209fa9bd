/*
 * Holds a node's configuration text against its NodeId and SerialNumber; this class treats the
 * content as an opaque string.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class TerminalNodesModel
    {
        public long NodeId { get; set; }
        public string ConfigurationContent { get; set; }
        public string SerialNumber { get; set; }
    }
}
