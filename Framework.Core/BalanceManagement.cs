/*
 * Binds the generic balance management operation to shadow balance requests and responses.
 */
using Common.Message.Framework.core;

namespace Framework.Core
{
    public class BalanceManagement : BalanceManagement<ShadowBalanceReq, ShadowBalanceRes> { }
}
