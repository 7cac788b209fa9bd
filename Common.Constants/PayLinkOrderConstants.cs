namespace Common.Constants
{
    /// <summary>
    /// The refusals of the pay-link service's orders, pushed orders, invoices and QR codes (their names, as
    /// MwServerConstants names its refusals)
    /// </summary>
    public static class PayLinkOrderConstants
    {
        public const string InvalidYallaCode = "InvalidYallaCode";
        public const string InvalidPushOrderId = "InvalidPushOrderId";
        public const string PushOrderNotWaiting = "PushOrderNotWaiting";
        public const string NoPushOrderWaiting = "NoPushOrderWaiting";
        public const string TerminalNotPayOnDelivery = "TerminalNotPayOnDelivery";
        public const string OrderNotOpen = "OrderNotOpen";
        public const string InvoiceNotFound = "InvoiceNotFound";
        public const string InvalidQRCode = "InvalidQRCode";
        public const string MoMoPayQRNotEnabled = "MoMoPayQRNotEnabled";

        /// <summary>
        /// The network under which a MoMo Pay merchant's QR code (MTNQrGenerator) names its MoMo Pay account (tag 26)
        /// </summary>
        public const string MoMoPayQRNetworkId = "MOMO";

        /// <summary>
        /// Expiry of a pushed order that names none: hours after it is pushed
        /// </summary>
        public const int PushOrderDefaultValidityHours = 24;
    }
}
