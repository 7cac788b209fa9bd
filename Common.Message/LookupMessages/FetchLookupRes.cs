/*
 * Extends TransformResponseBase with a list of Lookup items, which are the fetched entries.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.LookupMessages
{
    public class FetchLookupRes : TransformResponseBase
    {
        public List<Lookup> Lookup { get; set; }
    }
}
