namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks a customer's wallet (its mobile) to pay the merchant's terminal the amount (in the currency's smallest unit)
    /// </summary>
    public class RequestToPayReq : PayLinkRequestBase
    {
        public int AmountTrxn { get; set; }
        public int? Currency { get; set; }
        public string MobileNumber { get; set; }
        public string MerchantReference { get; set; }
        public string BillNumber { get; set; }
        public string PurposeOfTransaction { get; set; }
    }
}
