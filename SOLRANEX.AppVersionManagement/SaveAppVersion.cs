/*
 * Validates and stores an application version, inserting it or updating it according to its Id.
 * The checks run in order: a version number is present, the bank and terminal type exist, and a
 * positive Id names an existing row. Finally, the trimmed number must not belong to another row of
 * the same bank and terminal type. The id returned by the helper is sent back.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.AppVersionMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.AppVersionManagement
{
    public class SaveAppVersion : SaveAppVersion<SaveAppVersionReq, SaveAppVersionRes>
    {
    }

    /// <summary>
    /// Adds or changes an application version of a bank's terminals of a type (a version number once a bank and type)
    /// </summary>
    public class SaveAppVersion<T, R> : TransformOperationBase<T, R>
        where T : SaveAppVersionReq, new()
        where R : SaveAppVersionRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var appVersion = requestParameter.AppVersion;
            if (appVersion == null || string.IsNullOrWhiteSpace(appVersion.VersionNo))
            {
                // A missing version or blank number raises a system exception, while every later
                // check raises a business exception.
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            // A null BankId is looked up as 0, and the bank must be found before the .Value read
            // below runs.
            if (BankDBHelper.GetBank(appVersion.BankId.GetValueOrDefault()) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidBankId);
            }
            if (TerminalTypeDBHelper.GetTerminalType(appVersion.TerminalType_Id) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // An Id of zero or less is treated as a new row, and a positive Id must already exist.
            if (appVersion.Id > 0 && ApplicationVersionsDBHelper.GetApplicationVersion(appVersion.Id) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // Trimming comes before the duplicate lookup, so " 1.2 " and "1.2" count as the same
            // number, and the trimmed form is what gets saved.
            appVersion.VersionNo = appVersion.VersionNo.Trim();
            var sameVersion = ApplicationVersionsDBHelper.GetApplicationVersion(appVersion.BankId.Value, appVersion.TerminalType_Id, appVersion.VersionNo);
            // Matching its own Id lets an update keep its number. For example, updating row 7 with
            // its number unchanged finds row 7 and passes, while a new row (Id 0) fails on any
            // stored match.
            if (sameVersion != null && sameVersion.Id != appVersion.Id)
            {
                throw new SOLRANEXBusinessException("This version number already used before with this bank and terminal type!");
            }
            responseParameter.Id = ApplicationVersionsDBHelper.SaveApplicationVersion(appVersion);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
