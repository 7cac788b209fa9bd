/*
 * Fetches a single survey by the request's Id through SurveyDBHelper and places it on the
 * response. The non-generic class fixes the concrete FetchSurveyReq and FetchSurveyRes message
 * types.
 */
using SOLRANEX.DBHelper;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;

namespace SOLRANEX.SurveyManagement
{
    public class FetchSurvey: FetchSurvey<FetchSurveyReq, FetchSurveyRes>
    { }

    public class FetchSurvey<T, R> : TransformOperationBase<T, R>
        where T : FetchSurveyReq, new()
        where R : FetchSurveyRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Survey = SurveyDBHelper.GetSurvey((long)requestParameter.Id);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
