/*
 * Request with a nullable MerchantRefId and MasterTransactionId, so leaving either one null
 * differs from sending 0.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchTransferAfterDeliveryTransactionReq : TransformRequestBase
    {
        public int? MerchantRefId { get; set; }
        public long? MasterTransactionId { get; set; }
    }
}
