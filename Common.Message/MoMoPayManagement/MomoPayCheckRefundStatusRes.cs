/*
 * Reply adding no fields to ResponseBase.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayCheckRefundStatusRes : ResponseBase
    {
    }
}
