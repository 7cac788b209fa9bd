/*
 * Exposes the IAppVersion contract on top of the transform base, mapping each of the five methods
 * to an operation class and returning that operation's response untouched. Nothing is cached or
 * shared between calls, since the base builds a new operation object every time.
 */
using Framework.Interfaces;
using SOLRANEX.AppVersionManagement;
using Common.Message.AppVersionMessages;
using SOLRANEX.Services.Interfaces.Transform;
using System.ServiceModel;

namespace SOLRANEX.Services.Transform
{
    public class AppVersionService : SOLRANEXTransformServiceBase, IAppVersion
    {
        #region IAppVersion Members

        public FetchAppVersionRes Fetch(FetchAppVersionReq request)
        {
            return ExecuteOperation<FetchAppVersion, FetchAppVersionReq, FetchAppVersionRes>(request);
        }

        public FetchAllAppVersionRes FetchAll(FetchAllAppVersionReq request)
        {
            return ExecuteOperation<FetchAllAppVersion, FetchAllAppVersionReq, FetchAllAppVersionRes>(request);
        }

        public SaveAppVersionRes Save(SaveAppVersionReq request)
        {
            return ExecuteOperation<SaveAppVersion, SaveAppVersionReq, SaveAppVersionRes>(request);
        }

        /// <summary>
        /// Which terminals receive the version, and how, is decided inside
        /// AssignAppVersionToTerminals; this method adds no checks.
        /// </summary>
        public AssignAppVersionToTerminalsRes AssignAppVersionToTerminals(AssignAppVersionToTerminalsReq request)
        {
            return ExecuteOperation<AssignAppVersionToTerminals, AssignAppVersionToTerminalsReq, AssignAppVersionToTerminalsRes>(request);
        }

        public SearchAppVersionRes Search(SearchAppVersionReq request)
        {
            return ExecuteOperation<SearchAppVersion, SearchAppVersionReq, SearchAppVersionRes>(request);
        }

        #endregion
    }
}
