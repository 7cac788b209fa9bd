/*
 * Validation answer. IsValid defaults to false, so a response where it was never set reads as
 * invalid.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class ValidateMerchantIdRes : TransformResponseBase
    {
        public bool IsValid { get; set; }
    }
}
