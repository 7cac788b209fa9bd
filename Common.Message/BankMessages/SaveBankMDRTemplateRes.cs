/*
 * Response to saving a bank MDR template, returning its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class SaveBankMDRTemplateRes : TransformResponseBase
    {
        public long Id { get; set; }
    }
}
