/*
 * Response message returning two lists, MerchantMDRExceptionalVM view models and
 * MerchantMDRExpTemplate records, each set independently of the other.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchMerchantMDRTemplateRes : TransformResponseBase
    {
        public List<MerchantMDRExceptionalVM> MerchantMDRExceptional { get; set; }
        public List<MerchantMDRExpTemplate> MerchantMDRExpTemplate { get; set; }
    }
}
