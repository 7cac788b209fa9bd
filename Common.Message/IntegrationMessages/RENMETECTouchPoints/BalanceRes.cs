namespace Common.Message.IntegrationMessages.RENMETECTouchPoints
{
    /// <summary>
    /// The touch-points host's answer to a balance inquiry, as its JSON reads
    /// </summary>
    public class BalanceRes
    {
        public string success { get; set; }
        public BalanceData response { get; set; }
    }

    public class BalanceData
    {
        public string errorDesc { get; set; }
        public string totalTouchPoints { get; set; }
        public string equivalentAmount { get; set; }
    }
}
