/*
 * Request for a bank's groups; BankId is nullable, so it can be left empty.
 */
using Framework.Definitions.Transform;

namespace Common.Message.GroupCategoryCodeMessages
{
    public class FetchBankGroupsReq : TransformRequestBase
    {
        public long? BankId { get; set; }
    }
}
