/*
 * Per-merchant result entry in which every field is a string, WithdrawalAmount included, so the
 * amount travels as text rather than as a number.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class AggMerchantWithdrawalResponse
    {
        public string MerchantName { get; set; }
        public string MerchantRefId { get; set; }
        public string Message { get; set; }
        public string WithdrawalAmount { get; set; }
    }
}
