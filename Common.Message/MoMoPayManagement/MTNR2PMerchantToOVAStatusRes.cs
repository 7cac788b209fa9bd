/*
 * Status reply with no fields beyond ResponseBase.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MTNR2PMerchantToOVAStatusRes : ResponseBase
    {
    }
}
