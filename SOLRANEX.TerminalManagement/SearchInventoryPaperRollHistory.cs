/*
 * Fixes the generic SearchInventoryPaperRollHistory operation to its concrete request and response
 * message types so that it can be used without type arguments.
 */
using Common.Message.TerminalMessages;
using Newtonsoft.Json;
using System.Transactions;
using SOLRANEX.Security;
using Newtonsoft.Json.Linq;
using SOLRANEX.HostsCommunicatorEngine;
using Common.DbPropertyLayer;
using SOLRANEX.UserManagement;
using SOLRANEX.DBHelper;
using Common.Constants;

namespace SOLRANEX.TerminalManagement
{
	public class SearchInventoryPaperRollHistory : SearchInventoryPaperRollHistory<SearchInventoryPaperRollHistoryReq, SearchInventoryPaperRollHistoryRes> { }
}
