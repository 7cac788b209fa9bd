/*
 * Holds an R2P status reply. Its amount and currency are strings too, so any parsing is left to
 * the caller.
 */
namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class GetR2PStatusRes
    {
        public string amount { get; set; }
        public string currency { get; set; }
        public string financialTransactionId { get; set; }
        public string status { get; set; }
        public string reason { get; set; }
    }
}
