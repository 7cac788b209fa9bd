/*
 * Holds the same two fields as RefundSaleNPGRes, an external transaction id and the Transaction,
 * in the NPS namespace.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.NPSMessages
{
    public class RefundSaleNPSRes : TransformResponseBase
    {
        public string ExternalTxnId { get; set; }
        public Transaction Transaction { get; set; }
    }
}
