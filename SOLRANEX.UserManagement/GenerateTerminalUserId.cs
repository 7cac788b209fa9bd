/*
 * Builds a login name from a terminal's numeric id. While the WebSecurity membership store already
 * has that name, it adds a counter suffix. It only proposes the name and creates no account.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using WebMatrix.WebData;

namespace SOLRANEX.UserManagement
{
    public class GenerateTerminalUserId : GenerateTerminalUserId<GenerateTerminalUserIdReq, GenerateTerminalUserIdRes>
    {
    }

    /// <summary>
    /// A user name for a terminal's user, made of its terminal id and free in the membership
    /// </summary>
    public class GenerateTerminalUserId<T, R> : TransformOperationBase<T, R>
        where T : GenerateTerminalUserIdReq, new()
        where R : GenerateTerminalUserIdRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var terminal = TerminalDBHelper.GetTerminal(requestParameter.TerminalNodeId);
            if (terminal == null)
            {
                throw new SOLRANEXBusinessException(TerminalModuleConstants.TerminalNotFound);
            }
            // The "0" format writes the id as a whole number with no group separators, e.g.
            // terminal 1045 gives "1045".
            var userName = terminal.TerminalId.ToString("0");
            // Example: if "1045" and "1045_1" both exist, the loop tries "1045_2" and stops if
            // that is free. Each suffix is added to the base id, not to the previous name.
            for (int suffix = 1; WebSecurity.UserExists(userName); suffix++)
            {
                userName = terminal.TerminalId.ToString("0") + "_" + suffix;
            }
            responseParameter.UserName = userName;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
