/*
 * Request for every app version of one bank, chosen by BankId.
 */
using Framework.Definitions.Transform;

namespace Common.Message.AppVersionMessages
{
    public class FetchAllAppVersionReq : TransformRequestBase
    {
        public long BankId { get; set; }
    }
}
