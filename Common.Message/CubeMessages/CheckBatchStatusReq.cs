namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A batch of the terminal, of the transactions through a host (HostID)
    /// </summary>
    public class CheckBatchStatusReq : CubeTerminalRequestBase
    {
        public int BatchID { get; set; }
        public int HostID { get; set; }
    }
}
