/*
 * Combines a wallet account's mobile number and parent flag with its merchant's name, ids, bank,
 * category and state. It also carries the mVisa, P2P and Tahweel flags, the Tahweel merchant type
 * and branch, and a QR width and height as ints.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class WalletAccountFullInformation
    {
        public long? BankId { get; set; }
        public long? CategoryCodeId { get; set; }
        public int CodeTagQRHeight { get; set; }
        public int CodeTagQRWidth { get; set; }
        public bool IsmVisa { get; set; }
        public bool IsP2P { get; set; }
        public bool IsParent { get; set; }
        public bool IsTahweel { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantIdTahweel { get; set; }
        public string MerchantName { get; set; }
        public string MobileNumber { get; set; }
        public string mVisaAccountId { get; set; }
        public long? StateId { get; set; }
        public int TahweelMerchantTypeId { get; set; }
        public long? TehwelMarchantBranchId { get; set; }
    }
}
