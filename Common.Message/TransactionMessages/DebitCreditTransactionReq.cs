/*
 * Request describing a debit or credit for a merchant: amount, bank, currency code, merchant,
 * reason and a TransactionAction value. All numeric fields are non-nullable, so unset ones arrive
 * as 0.
 */
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class DebitCreditTransactionReq : TransformRequestBase
    {
        public decimal AmountTxn { get; set; }
        public long BankId { get; set; }
        public short CurrencyCode { get; set; }
        public int MerchantRefId { get; set; }
        public string Reason { get; set; }
        public TransactionAction TransactionAction { get; set; }
    }
}
