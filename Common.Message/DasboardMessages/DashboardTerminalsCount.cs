namespace Common.Message.DasboardMessages
{
    /// <summary>
    /// The terminals (not deleted), and those of them that stored a transaction in a period
    /// </summary>
    public class DashboardTerminalsCount
    {
        public int TerminalsCount { get; set; }
        public int ActiveTerminalsCount { get; set; }
    }
}
