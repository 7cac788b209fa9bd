/*
 * NPG refund reply returning an external transaction id and the Transaction record, both null
 * until set.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.NPGMessages
{
    public class RefundSaleNPGRes : TransformResponseBase
    {
        public string ExternalTxnId { get; set; }
        public Transaction Transaction { get; set; }
    }
}
