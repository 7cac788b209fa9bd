/*
 * Binds the generic configuration-profile save operation to its concrete request and response
 * message types, so callers need no type arguments.
 */
using Common.Constants;
using Framework.Core;
using Common.Message.TerminalMessages;
using Common.Exceptions;
using SOLRANEX.DBHelper;
using Common.DbPropertyLayer;
using System.Transactions;
using SOLRANEX.Utilities;

namespace SOLRANEX.TerminalManagement
{
    public class SaveConfigurationProfile : SaveConfigurationProfile<SaveConfigurationProfileReq, SaveConfigurationProfileRes> { }
}
