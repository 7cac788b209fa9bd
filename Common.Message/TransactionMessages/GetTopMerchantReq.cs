/*
 * Request taking the bank id as an int and a FromDate that defaults to DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class GetTopMerchantReq : TransformRequestBase
    {
        public int BankId { get; set; }
        public DateTime FromDate { get; set; }
    }
}
