/*
 * Request with a BankId, BankCode and BankName plus a TransactionType string. BankId is a
 * non-nullable long, so it is 0 when unset.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class FetchBankReq : YallaBillRequestBase
    {
        public string BankCode { get; set; }
        public long BankId { get; set; }
        public string BankName { get; set; }
        public string TransactionType { get; set; }
    }
}
