namespace Common.Constants
{
    public static class InvoiceCloudCommunicatorConstants
    {
        /// <summary>
        /// The ConfParameter that holds the secret key of the invoice cloud's request hashes
        /// </summary>
        public const string INVSecretKey = "INVSecretKey";

        // the fields of a request's secure hash
        public const string MerchantId = "MerchantId";
        public const string OrderId = "OrderId";
        public const string TerminalId = "TerminalId";
        public const string TxnDateTime = "TxnDateTime";
    }
}
