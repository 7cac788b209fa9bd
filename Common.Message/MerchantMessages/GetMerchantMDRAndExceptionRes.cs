/*
 * Response message returning MerchantExceptional records, the same element type as
 * GetMerchantExceptionalRes, under the MerchantMDRAndExceptions name.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class GetMerchantMDRAndExceptionRes : TransformResponseBase
    {
        public List<MerchantExceptional> MerchantMDRAndExceptions { get; set; }
    }
}
