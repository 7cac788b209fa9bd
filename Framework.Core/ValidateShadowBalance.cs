/*
 * Closes the generic base class over the request and response message types.
 */
using Common.Message.BalanceManagement;

namespace Framework.Core
{
    /// <summary>
    /// Declares no members of its own, so all behavior comes from the base.
    /// </summary>
    public class ValidateShadowBalance : ValidateShadowBalance<ValidateShadowBalanceReq, ValidateShadowBalanceRes>
    {
    }
}
