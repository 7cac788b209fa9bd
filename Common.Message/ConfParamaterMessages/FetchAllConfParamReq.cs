/*
 * Request for all configuration parameters, optionally for one BankId.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ConfParamaterMessages
{
    public class FetchAllConfParamReq : TransformRequestBase
    {
        public long? BankId { get; set; }
    }
}
