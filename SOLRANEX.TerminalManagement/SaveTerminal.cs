/*
 * Fixes the generic SaveTerminal operation to SaveTerminalReq and SaveTerminalRes, so it can be
 * used as a plain non-generic class.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class SaveTerminal : SaveTerminal<SaveTerminalReq, SaveTerminalRes>
    {

    }
}
