/*
 * Request for an email template by name, with an optional BankId.
 */
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class FetchEmailTemplateReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public string TemplateName { get; set; }
    }
}
