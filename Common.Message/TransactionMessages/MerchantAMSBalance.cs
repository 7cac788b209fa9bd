/*
 * Balance entry for one merchant: amount, withdrawal amount and flag, merchant identifiers as
 * strings, and a list of AMSTransactionSearch rows. IsWithdrawal defaults to false and both
 * decimals to 0.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class MerchantAMSBalance
    {
        public decimal WithdrawalAmount { get; set; }
        public bool IsWithdrawal { get; set; }
        public decimal Amount { get; set; }
        public string MerchantID { get; set; }
        public string MerchantName { get; set; }
        public string MerchantRefID { get; set; }
        public List<AMSTransactionSearch> Transactions { get; set; }
    }
}
