/*
 * Response message returning two plain strings, AggMerchant and ChildMerchant, with no typed
 * records.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchChildMerchantRes : TransformResponseBase
    {
        public string AggMerchant { get; set; }
        public string ChildMerchant { get; set; }
    }
}
