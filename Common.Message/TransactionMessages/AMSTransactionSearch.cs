using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class AMSTransactionSearch
    {
        public short? CurrencyID { get; set; }
        public long TxnId { get; set; }
        public string MerchantID { get; set; }
        public string MerchantName { get; set; }
        public string MerchantRefID { get; set; }
        public decimal NetAmount { get; set; }
    }
}
