/*
 * Response returning an OrderId and OrderUrl, with MaxNumberOfPayment nullable as in
 * PaymentOrderSearchModel.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class SavePayLinkOrderRes : YallaBillResponseBase
    {
        public long OrderId { get; set; }
        public string OrderUrl { get; set; }
        public int? MaxNumberOfPayment { get; set; }
    }
}
