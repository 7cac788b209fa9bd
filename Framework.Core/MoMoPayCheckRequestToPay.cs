/*
 * Binds the generic request-to-pay check operation to its concrete request and response types.
 */
using Common.Message.Framework.core;
using Common.Message.Jobs;
using Framework.Manager;

namespace Framework.Core
{
    public class MoMoPayCheckRequestToPay : MoMoPayCheckRequestToPay<MoMoPayCheckRequestToPayReq, MoMoPayCheckRequestToPayRes>
    {
    }
}
