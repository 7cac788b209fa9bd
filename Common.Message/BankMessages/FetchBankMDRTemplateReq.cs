/*
 * Request carrying a BankMDRTemplateId as int and a BankId as long.
 */
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class FetchBankMDRTemplateReq : TransformRequestBase
    {
        public int BankMDRTemplateId { get; set; }
        public long BankId { get; set; }
    }
}
