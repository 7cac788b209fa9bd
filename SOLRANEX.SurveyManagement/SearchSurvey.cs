/*
 * Binds the survey search operation to its concrete SearchSurveyReq request and SearchSurveyRes
 * response types.
 */
using SOLRANEX.DBHelper;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.Message.SurveyMessages;

namespace SOLRANEX.SurveyManagement
{
    public class SearchSurvey: SearchSurvey<SearchSurveyReq, SearchSurveyRes>
    {
    }
}
