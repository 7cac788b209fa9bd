using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// An OTP that a pay-link operation sent (PayLinkOTPPurpose: a merchant's cash payment, a card's points payment): for a terminal
    /// of a merchant and an amount (smallest unit), to a mobile, kept as its SHA-256 (hex) until it is used or expires
    /// </summary>
    public class PayLinkOTP
    {
        public long Id { get; set; }
        public int Purpose { get; set; }
        public int MerchantRefId { get; set; }
        public int TerminalNodeId { get; set; }
        public string Mobile { get; set; }
        public string OTPHash { get; set; }
        public long Amount { get; set; }
        public DateTime ExpiryDate { get; set; }
        public bool IsUsed { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
