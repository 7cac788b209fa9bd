/*
 * Nests the push order status enum: NEW is 0, Paid is 1 and Cancelled is 2.
 */
namespace Common.Constants
{
    public class PushPaymentOrderEnums
    {
        public enum PushOrderStatus
        {
            NEW,
            Paid,
            Cancelled
        }
    }
}
