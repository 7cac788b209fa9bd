/*
 * Returns the terminals assigned to a merchant, filtered by terminal type and branch. The
 * non-generic class fixes the request and response types, and the generic class does the work in
 * Execute.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.YallaBillMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.MerchantManagement;
using SOLRANEX.Utilities;
using System.Net.Mail;

namespace SOLRANEX.YallaBillManagement
{
    public class FetchAssignedMerchantTerminals : FetchAssignedMerchantTerminals<FetchAssignedMerchantTerminalReq, FetchAssignedMerchantTerminalRes>
    {
    }

    public class FetchAssignedMerchantTerminals<T, R> : YallaBillOperationBase<T, R>
       where T : FetchAssignedMerchantTerminalReq, new()
       where R : FetchAssignedMerchantTerminalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // All three filters go straight to the database helper unchecked, so zero or empty
            // values reach the query as given.
            responseParameter.MerchantTerminals = MerchantDBHelper.GetAssignedMerchantTerminals(requestParameter.MerchantRefId, requestParameter.TerminalType, requestParameter.MerchantBranchId);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Post;
        }
    }
}
