/*
 * Returns a Transactions list and a TotalCount that is set independently of it. The list is null
 * until a caller assigns one.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchTransferAfterDeliveryTransactionRes : TransformResponseBase
    {
        public List<MomoPaySettelmentAfterDelivery> Transactions { get; set; }
        public int TotalCount { get; set; }
    }
}
