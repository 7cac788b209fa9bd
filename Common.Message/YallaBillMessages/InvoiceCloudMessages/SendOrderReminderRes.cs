/*
 * Response that adds no members of its own to its base type.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class SendOrderReminderRes : YallaBillResponseBase
    {
    }
}
