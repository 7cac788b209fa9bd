/*
 * Authorization reply with a reference id string and a success flag that defaults to false.
 */
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MoMoPayAuthorizeMerchantForRefundRes : ResponseBase
    {
        public string ReferenceId { get; set; }
        public bool Sucess { get; set; }
    }
}
