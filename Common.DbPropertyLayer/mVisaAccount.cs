/*
 * Holds one mVisa account: account and merchant account ids, bank, optional merchant and terminal
 * links, merchant and temporary flags, range and sequence ints, and the last update time.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class mVisaAccount
    {
        public long Id { get; set; }
        public string AccountId { get; set; }
        public string MerchantAccountId { get; set; }
        public long BankId { get; set; }
        public int? MerchantRefId { get; set; }
        public long? TerminalNodeId { get; set; }
        public bool IsMerchant { get; set; }
        public bool IsTemp { get; set; }
        public int mVisaRange { get; set; }
        public int mVisaSequence { get; set; }
        public DateTime? LastUpdateDateTime { get; set; }
    }
}
