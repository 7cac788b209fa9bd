namespace Common.Message.IntegrationMessages.PWMS
{
    /// <summary>
    /// Asks the wallet system (GetTxnStatus) how a wallet transaction stands, signed with the Cube channel's secret
    /// </summary>
    public class GetTransactionStatusReq
    {
        public long TxnId { get; set; }
        public int ChannelId { get; set; }
        public string SecureHash { get; set; }
    }
}
