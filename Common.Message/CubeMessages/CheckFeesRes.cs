namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The fee of the amount and the amount with it (in the currency's smallest unit)
    /// </summary>
    public class CheckFeesRes : CubeTerminalResponseBase
    {
        public long FeeAmount { get; set; }
        public long TotalAmount { get; set; }
    }
}
