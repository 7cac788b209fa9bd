/*
 * Request for one configuration parameter, chosen by its int Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ConfParamaterMessages
{
    public class FetchConfParamReq : TransformRequestBase
    {
        public int Id { get; set; }
    }
}
