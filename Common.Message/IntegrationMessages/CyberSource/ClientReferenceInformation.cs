namespace Common.Message.IntegrationMessages.CyberSource
{
    /// <summary>
    /// The merchant's own references of a CyberSource payment
    /// </summary>
    public class ClientReferenceInformation
    {
        public string code { get; set; }
        public string transactionId { get; set; }
    }
}
