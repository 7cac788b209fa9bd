using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.CyberSource
{
    /// <summary>
    /// The transactions a CyberSource search found
    /// </summary>
    public class TransactionSearchEmbedded
    {
        public List<TransactionSummary> transactionSummaries { get; set; }
    }
}
