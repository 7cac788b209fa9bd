/*
 * Response holding the email template as a ConfParameter record.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class FetchEmailTemplateRes : TransformResponseBase
    {
        public ConfParameter EmailTemplate { get; set; }
    }
}
