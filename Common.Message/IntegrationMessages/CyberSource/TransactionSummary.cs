/*
 * Each summary pairs CyberSource's id and hostReconciliationId with the client references and the
 * per-service reason codes.
 */
namespace Common.Message.IntegrationMessages.CyberSource
{
    /// <summary>
    /// One transaction of a CyberSource search
    /// </summary>
    public class TransactionSummary
    {
        public string id { get; set; }
        public string hostReconciliationId { get; set; }
        public ClientReferenceInformation clientReferenceInformation { get; set; }
        public ApplicationInformation applicationInformation { get; set; }
    }
}
