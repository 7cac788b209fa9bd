namespace SOLRANEX.mVisaManagement
{
    /// <summary>
    /// The VisaNet switch token of an mVisa message: the account identification (the QR order id) it carries
    /// </summary>
    public class VisaNetSwitchTokenData
    {
        public string ACCT_ID1 { get; set; }
    }
}
