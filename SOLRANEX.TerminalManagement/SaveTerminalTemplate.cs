/*
 * Fixes the generic SaveTerminalTemplate operation to its concrete save request and response
 * message types, so callers can use it without type arguments.
 */
using System.Data.SqlTypes;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using Common.Constants;
using Common.Exceptions;
using Newtonsoft.Json;


namespace SOLRANEX.TerminalManagement
{
    public class SaveTerminalTemplate : SaveTerminalTemplate<SaveTerminalTemplateReq, SaveTerminalTemplateRes>
    {

    }
}
