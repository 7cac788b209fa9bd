/*
 * Filters for banks by code, name and an optional IsActive flag.
 */
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class SearchBankReq : TransformRequestBase
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public bool? IsActive { get; set; }
    }
}
