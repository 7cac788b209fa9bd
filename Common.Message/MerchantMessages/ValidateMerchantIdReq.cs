/*
 * Asks whether a decimal MerchantId is valid, optionally scoped by a nullable merchant reference.
 */
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class ValidateMerchantIdReq : TransformRequestBase
    {
        public decimal MerchantId { get; set; }
        public int? MerchantRefId { get; set; }
    }
}
