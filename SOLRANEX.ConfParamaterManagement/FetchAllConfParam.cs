using Common.Message.ConfParamaterMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ConfParamaterManagement
{
    public class FetchAllConfParam : FetchAllConfParam<FetchAllConfParamReq, FetchAllConfParamRes>
    {
    }

    /// <summary>
    /// All the configuration parameters: the bank's own (where a bank is asked) before the system-wide ones, as SearchConfParam reads them
    /// </summary>
    public class FetchAllConfParam<T, R> : TransformOperationBase<T, R>
        where T : FetchAllConfParamReq, new()
        where R : FetchAllConfParamRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.ConfParams = ConfParameterDBHelper.SearchConfParameters(new SearchConfParamReq { BankId = requestParameter.BankId });
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
