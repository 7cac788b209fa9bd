/*
 * Ties the generic DeployTerminal operation to its concrete request and response message types.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class DeployTerminal : DeployTerminal<DeployTerminalReq, DeployTerminalRes>
    {
    }
}
