/*
 * Reply adding nothing to ResponseBase.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MoMoPayCheckTransferStatusAndSettleTransactionAfterDeliveryRes : ResponseBase
    {
    }
}
