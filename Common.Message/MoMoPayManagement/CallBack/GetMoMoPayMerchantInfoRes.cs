/*
 * Callback response that adds nothing; all of its content comes from ResponseBase.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement.CallBack
{
    public class GetMoMoPayMerchantInfoRes : ResponseBase
    {
    }
}
