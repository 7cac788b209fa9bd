/*
 * Assigns one application version to a list of terminals after checking every terminal against
 * that version. The version is loaded first. Each terminal must then exist, not be deleted, belong
 * to the version's bank and have the version's terminal type. All checks run before the single
 * bulk update, so one failing terminal rejects the whole request and no terminal is changed.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.AppVersionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.AppVersionManagement
{
    public class AssignAppVersionToTerminals : AssignAppVersionToTerminals<AssignAppVersionToTerminalsReq, AssignAppVersionToTerminalsRes>
    {
    }

    /// <summary>
    /// The terminals take the application version (their ApplicationVersionId, which FetchTerminal and FetchAllTerminal read):
    /// each a terminal of the version's bank and terminal type, as the bulk terminal upload checks it
    /// </summary>
    public class AssignAppVersionToTerminals<T, R> : TransformOperationBase<T, R>
        where T : AssignAppVersionToTerminalsReq, new()
        where R : AssignAppVersionToTerminalsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var appVersion = ApplicationVersionsDBHelper.GetApplicationVersion(requestParameter.AppVersionId);
            // An unknown version and a missing or empty terminal list are both rejected with
            // InvalidRequest, rather than succeeding with nothing to update.
            if (appVersion == null || requestParameter.TerminalNodeIds == null || requestParameter.TerminalNodeIds.Count == 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            foreach (var nodeId in requestParameter.TerminalNodeIds)
            {
                var terminal = TerminalDBHelper.GetTerminal(nodeId);
                if (terminal == null || terminal.IsDeleted || terminal.BankId != appVersion.BankId)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminal);
                }
                // A terminal of the right bank but the wrong type gets its own message, distinct
                // from InvalidTerminal.
                if (terminal.TerminalTypeId != appVersion.TerminalType_Id)
                {
                    throw new SOLRANEXBusinessException("AppVersionsNo not related to this terminal type");
                }
            }
            // Reached only once every listed terminal has passed both checks.
            TerminalDBHelper.UpdateTerminalsApplicationVersion(requestParameter.TerminalNodeIds, appVersion.Id);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
