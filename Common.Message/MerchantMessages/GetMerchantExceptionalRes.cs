/*
 * Response message returning a list of MerchantExceptional records under the inherited response
 * base fields.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class GetMerchantExceptionalRes : TransformResponseBase
    {
        public List<MerchantExceptional> MerchantExceptionals { get; set; }
    }
}
