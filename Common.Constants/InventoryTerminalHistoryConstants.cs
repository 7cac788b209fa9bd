namespace Common.Constants
{
    /// <summary>
    /// The actions of an inventory terminal's history, and its note of a change (old value, new value)
    /// </summary>
    public static class InventoryTerminalHistoryConstants
    {
        public const string Bank = "Bank";
        public const string FromTo = "From {0} to {1}";
        public const string SerialNumber = "Serial Number";
        public const string TerminalDeployDate = "Deploy Date";
        public const string TerminalModel = "Terminal Model";
        public const string TerminalPurchasedDate = "Purchased Date";
        public const string TerminalStatus = "Status";
        public const string TerminalType = "Terminal Type";
    }
}
