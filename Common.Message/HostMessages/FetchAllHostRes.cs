/*
 * Response carrying two separate host lists, Hosts and HostsMigsMpgs; either stays null if never
 * assigned.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.HostMessages
{
    public class FetchAllHostRes : TransformResponseBase
    {
        public List<Host> Hosts { get; set; }
        public List<Host> HostsMigsMpgs { get; set; }
    }
}
