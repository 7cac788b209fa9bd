/*
 * A transfer request with string amount and currency, an externalId, notes, and a payee of type
 * Payer, the same type SendR2PReq uses for its payer.
 */
namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class TransferReq : ExternalRequestBase
    {
        public string amount { get; set; }
        public string currency { get; set; }
        public string externalId { get; set; }
        public Payer payee { get; set; }
        public string payerMessage { get; set; }
        public string payeeNote { get; set; }
    }

    public class Payer
    {
        public string partyIdType { get; set; }
        public string partyId { get; set; }
    }
}
