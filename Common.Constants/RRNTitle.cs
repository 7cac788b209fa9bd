namespace Common.Constants
{
    /// <summary>
    /// The titles of a receipt's reference (keys of the notification messages)
    /// </summary>
    public static class RRNTitle
    {
        public const string RRN = "RRN";
        public const string TahweelRef = "TahweelRef";
        public const string UPGTxnId = "UPGTxnId";
    }
}
