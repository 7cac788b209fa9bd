/*
 * Response to saving a bank, returning its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class SaveBankRes : TransformResponseBase
    {
        public long Id { get; set; }
    }
}
