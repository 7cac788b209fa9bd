using System.Linq;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Whether the app's version is the one the terminal should run: the version assigned to the terminal (its ApplicationVersionId),
    /// else the newest that its bank saved for its terminal type
    /// </summary>
    public class CheckAppVersionService : MerchantAppOperationBase<CheckAppVersionReq, CheckAppVersionRes>
    {
        protected override void ExecuteInternal(CheckAppVersionReq requestParameter, CheckAppVersionRes responseParameter)
        {
            var version = requestTerminal.ApplicationVersionId.HasValue ? ApplicationVersionsDBHelper.GetApplicationVersion(requestTerminal.ApplicationVersionId.Value)
                : ApplicationVersionsDBHelper.GetAllApplicationVersionsByBank(bankId.GetValueOrDefault())
                    .Where(v => v.TerminalType_Id == requestTerminal.TerminalTypeId).OrderByDescending(v => v.Id).FirstOrDefault();
            responseParameter.LatestVersionNo = version?.VersionNo ?? requestParameter.VersionNo;
            responseParameter.IsUpdateRequired = version != null && version.VersionNo != requestParameter.VersionNo;
            responseParameter.Success = true;
        }
    }
}
