/*
 * Request for a shadow balance check on one transaction: merchant, terminal, bank and currency;
 * the transaction id, type, action and method; its amount, net amount and original amount; the
 * number of decimal places; and the ExcludeBalanceLimit and CheckBalanceWithWithdrawal flags.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class ShadowBalanceReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int? CurrencyId { get; set; }
        public int DecimalPlace { get; set; }
        public bool ExcludeBalanceLimit { get; set; }
        public int MerchantRefId { get; set; }
        public int MethodId { get; set; }
        public decimal? OriginalTrxnAmount { get; set; }
        public string TerminalId { get; set; }
        public int TransactionType { get; set; }
        public int TrxnAction { get; set; }
        public decimal TrxnAmount { get; set; }
        public long TrxnId { get; set; }
        public decimal? TrxnNetAmount { get; set; }
        public bool CheckBalanceWithWithdrawal { get; set; }
    }
}
