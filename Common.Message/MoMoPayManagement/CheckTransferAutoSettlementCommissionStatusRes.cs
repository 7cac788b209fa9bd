/*
 * Reply with no fields of its own; its whole content is ResponseBase.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class CheckTransferAutoSettlementCommissionStatusRes : ResponseBase
    {
    }
}
