/*
 * Fixes the generic RefundSaleNPG operation to its NPG refund sale request and response types.
 */
using Common.Exceptions;
using Common.Message.NPGMessages;
using Framework.Manager;

namespace Framework.Core
{
    public class RefundSaleNPG: RefundSaleNPG<RefundSaleNPGReq, RefundSaleNPGRes>
    {
        public RefundSaleNPG() : base() { }
    }
}
