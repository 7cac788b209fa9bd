namespace Common.Message.IntegrationMessages.PWMS
{
    /// <summary>
    /// How a wallet transaction stands (TxnStatus, PWMSTxnStatus), its reference and its sender
    /// </summary>
    public class GetTransactionStatusRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public int TxnStatus { get; set; }
        public string ExternalTxnId { get; set; }
        public string SenderScheme { get; set; }
        public string SenderName { get; set; }
        public string SenderNumber { get; set; }
    }
}
