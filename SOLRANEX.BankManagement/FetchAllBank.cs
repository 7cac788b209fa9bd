/*
 * Returns every bank record through BankDBHelper.GetAllBanks, with no filter by the caller's bank
 * or by the request.
 */
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchAllBank : FetchAllBank<FetchAllBankReq, FetchAllBankRes>
    {
    }

    /// <summary>
    /// All the banks
    /// </summary>
    public class FetchAllBank<T, R> : TransformOperationBase<T, R>
        where T : FetchAllBankReq, new()
        where R : FetchAllBankRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // No request field is read, so every caller gets the same full list.
            responseParameter.Banks = BankDBHelper.GetAllBanks();
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
