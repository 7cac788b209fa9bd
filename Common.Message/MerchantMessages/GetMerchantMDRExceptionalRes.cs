/*
 * Response message returning a list of MerchantMDRExpTemplate records, the same type
 * FetchMerchantMDRTemplateRes also returns.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class GetMerchantMDRExceptionalRes : TransformResponseBase
    {
        public List<MerchantMDRExpTemplate> MerchantMDRExpTemplateList { get; set; }
    }
}
