/*
 * Response message whose only payload beyond the inherited base response is a list of Merchant
 * records.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchAllCustomMerchantRes : TransformResponseBase
    {
        public List<Merchant> Merchants { get; set; }
    }
}
