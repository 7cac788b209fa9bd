/*
 * Holds a refund status reply as a single Status string.
 */
namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class MomoPayRefundStatusRes
    {
        public string Status { get; set; }
    }
}
