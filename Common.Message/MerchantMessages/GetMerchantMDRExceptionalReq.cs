/*
 * Request message combining a decimal MerchantId with integer settlement and terminal type ids,
 * all defaulting to zero.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class GetMerchantMDRExceptionalReq : TransformRequestBase
    {
        public decimal MerchantId { get; set; }
        public int MerchantSettlementId { get; set; }
        public int TerminalTypeId { get; set; }
    }
}
