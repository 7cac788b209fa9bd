/*
 * Response adding no fields; callers read only what ResponseBase carries.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class CheckRefundUsingR2pRes : ResponseBase
    {
    }
}
