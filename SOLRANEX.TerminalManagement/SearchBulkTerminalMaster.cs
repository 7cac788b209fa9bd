/*
 * Binds the generic bulk master search operation to its concrete request and response types.
 */
using Common.Message.TerminalMessages;
using Framework.Core;

namespace SOLRANEX.TerminalManagement
{
    public class SearchBulkTerminalMaster : SearchBulkTerminalMaster<SearchBulkTerminalMasterReq, SearchBulkTerminalMasterRes>
    {
    }
}
