/*
 * Holds a config row id tied to one terminal node id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class VposTerminalConfig
    {
        public int Id { get; set; }
        public long NodeId { get; set; }
    }
}
