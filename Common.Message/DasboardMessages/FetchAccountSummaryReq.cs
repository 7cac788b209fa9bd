/*
 * Request that names, by its reference id, the merchant whose account summary is fetched.
 */
using Framework.Definitions.Transform;

namespace Common.Message.DasboardMessages
{
    public class FetchAccountSummaryReq : TransformRequestBase
    {
        public int MerchantRefId { get; set; }
    }
}
