/*
 * Response carrying the returned rows in a List of Lookup named Lookup, which is null until
 * assigned.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class FetchLookupRes : YallaBillResponseBase
    {
        public List<Lookup> Lookup { get; set; }
    }
}
