namespace Common.Message.CubeMessages
{
    /// <summary>
    /// An amount (in the currency's smallest unit) whose fee of a type (the fee's TypeId) is asked
    /// </summary>
    public class CheckFeesReq : CubeTerminalRequestBase
    {
        public long AmountTrxn { get; set; }
        public int? FeeTypeId { get; set; }
    }
}
