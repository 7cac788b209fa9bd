/*
 * Response carrying a single boolean, isAttachedToMerchant, which reads false when never set.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.HostMessages
{
    public class ValidateHostWithMerchantRes : TransformResponseBase
    {
        public bool isAttachedToMerchant { get; set; }
    }
}
