/*
 * Holds a transfer status reply: transaction id, status and reason, all as strings.
 */
namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class GetTransferStatusRes
    {
        public string financialTransactionId { get; set; }
        public string reason { get; set; }
        public string status { get; set; }
    }
}
