/*
 * Binds the generic SearchInventoryTerminal operation to its standard request and response message
 * types, adding nothing.
 */
using Framework.Core;
using Common.Message.TerminalMessages;
using Common.Exceptions;
using Common.Constants;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;
using AutoMapper;

namespace SOLRANEX.TerminalManagement
{
    public class SearchInventoryTerminal : SearchInventoryTerminal<SearchInventoryTerminalReq, SearchInventoryTerminalRes>
    {

    }
}
