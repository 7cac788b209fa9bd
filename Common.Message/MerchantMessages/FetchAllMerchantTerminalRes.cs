/*
 * Response message whose payload is a list of Terminal records under the inherited response base.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchAllMerchantTerminalRes : TransformResponseBase
    {
        public List<Terminal> Terminals { get; set; }
    }
}
