/*
 * Response message returning the matched Terminal records in its MerchantTerminals list.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchAssignedMerchantTerminalRes : TransformResponseBase
    {
        public List<Terminal> MerchantTerminals { get; set; }
    }
}
