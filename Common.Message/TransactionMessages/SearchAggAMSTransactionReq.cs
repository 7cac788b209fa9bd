/*
 * Request with an optional BankId and a non-nullable int MerchantRefID that is 0 when unset.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchAggAMSTransactionReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int MerchantRefID { get; set; }
    }
}
