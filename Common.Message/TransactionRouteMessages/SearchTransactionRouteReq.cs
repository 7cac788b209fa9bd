/*
 * Request with a nullable BankId and HostRefId, a Bin string, and non-nullable DisplayStart and
 * DisplayLength ints that default to 0 when not set.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionRouteMessages
{
    public class SearchTransactionRouteReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int? HostRefId { get; set; }
        public string Bin { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
