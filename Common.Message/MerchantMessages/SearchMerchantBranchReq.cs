/*
 * Branch search criteria: a nullable merchant reference and a name. Both stay null when the caller
 * does not set them.
 */
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchMerchantBranchReq : TransformRequestBase
    {
        public int? MerchantRefId { get; set; }
        public string Name { get; set; }
    }
}
