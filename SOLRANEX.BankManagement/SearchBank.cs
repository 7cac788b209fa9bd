using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class SearchBank : SearchBank<SearchBankReq, SearchBankRes>
    {
    }

    /// <summary>
    /// The banks of a code or a name holding the texts asked and of the state asked, with their count
    /// </summary>
    public class SearchBank<T, R> : TransformOperationBase<T, R>
        where T : SearchBankReq, new()
        where R : SearchBankRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Banks = BankDBHelper.SearchBanks(string.IsNullOrWhiteSpace(requestParameter.Code) ? null : requestParameter.Code.Trim(),
                string.IsNullOrWhiteSpace(requestParameter.Name) ? null : requestParameter.Name.Trim(), requestParameter.IsActive);
            responseParameter.TotalCount = responseParameter.Banks.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
