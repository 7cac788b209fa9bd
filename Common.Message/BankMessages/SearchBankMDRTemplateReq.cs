/*
 * Filters for bank MDR templates by bank, terminal type and name; the ids are nullable.
 */
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class SearchBankMDRTemplateReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int? TerminalTypeId { get; set; }
        public string Name { get; set; }
    }
}
