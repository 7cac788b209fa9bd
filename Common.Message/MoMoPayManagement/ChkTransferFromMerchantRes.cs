/*
 * Built on TransformResponseBase, unlike the ResponseBase replies beside it, and adds no fields.
 */
using Framework.Definitions.Transform;

namespace Common.Message.MoMoPayManagement
{
    public class ChkTransferFromMerchantRes : TransformResponseBase
    {
    }
}
