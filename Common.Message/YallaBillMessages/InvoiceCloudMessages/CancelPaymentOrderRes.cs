/*
 * Response adding a single Message string, which is null until assigned.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class CancelPaymentOrderRes : YallaBillResponseBase
    {
        public string Message { get; set; }
    }
}
