/*
 * Reads one configuration parameter by its id and answers with it. An id with no stored row is
 * answered as a business error with InvalidRequest instead of an empty success.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.ConfParamaterMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ConfParamaterManagement
{
    /// <summary>
    /// Binds the generic operation to its own request and response messages.
    /// </summary>
    public class FetchConfParam : FetchConfParam<FetchConfParamReq, FetchConfParamRes>
    {
    }

    /// <summary>
    /// A configuration parameter
    /// </summary>
    public class FetchConfParam<T, R> : TransformOperationBase<T, R>
        where T : FetchConfParamReq, new()
        where R : FetchConfParamRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.ConfParameter = ConfParameterDBHelper.GetConfParameter(requestParameter.Id);
            if (responseParameter.ConfParameter == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
