using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Fetches the terminals the merchant (or its branch) is assigned to, of the type asked: YallaBill's
    /// FetchAssignedMerchantTerminals for the transform MerchantService
    /// </summary>
    public class FetchAssignedMerchantTerminals : TransformOperationBase<FetchAssignedMerchantTerminalReq, FetchAssignedMerchantTerminalRes>
    {
        protected override void Execute(FetchAssignedMerchantTerminalReq requestParameter, FetchAssignedMerchantTerminalRes responseParameter)
        {
            responseParameter.MerchantTerminals = MerchantDBHelper.GetAssignedMerchantTerminals(requestParameter.MerchantRefId, requestParameter.TerminalType, requestParameter.MerchantBranchId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
