/*
 * Request for one bank, chosen by its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class FetchBankReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
