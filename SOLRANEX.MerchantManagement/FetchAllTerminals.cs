/*
 * Returns the terminals assigned to the merchant given by the request's MerchantRefId.
 */
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Fetches the terminals the merchant is assigned to
    /// </summary>
    public class FetchAllTerminals : TransformOperationBase<FetchAllMerchantTerminalReq, FetchAllMerchantTerminalRes>
    {
        protected override void Execute(FetchAllMerchantTerminalReq requestParameter, FetchAllMerchantTerminalRes responseParameter)
        {
            // Null is passed for the terminal type and branch, the two filters that
            // FetchAssignedMerchantTerminals fills from its request.
            responseParameter.Terminals = MerchantDBHelper.GetAssignedMerchantTerminals(requestParameter.MerchantRefId, null, null);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
