/*
 * Response message returning a nullable NewId and two strings, NewMerchantAccountId and
 * NewmVisaAccountId, all of which may be null.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class MVisaBinMerchantRes : TransformResponseBase
    {
        public long? NewId { get; set; }
        public string NewMerchantAccountId { get; set; }
        public string NewmVisaAccountId { get; set; }
    }
}
