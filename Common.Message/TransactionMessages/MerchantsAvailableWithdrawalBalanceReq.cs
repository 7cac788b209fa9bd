/*
 * Request whose only field is an int BankId, which is 0 when not set.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class MerchantsAvailableWithdrawalBalanceReq : TransformRequestBase
    {
        public int BankId { get; set; }
    }
}
