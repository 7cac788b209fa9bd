/*
 * Loads a list of terminals, picking the filter by which request fields are set, and marks the
 * response successful.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class FetchAllTerminal : FetchAllTerminal<FetchAllTerminalReq, FetchAllTerminalRes>
    {
    }
    public class FetchAllTerminal<T, R> : TransformOperationBase<T, R>
        where T : FetchAllTerminalReq, new()
        where R : FetchAllTerminalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The branch order matters. A positive AppVersionId overrides every other field.
            // BankId alone is used only when IsHardware is null, and any IsHardware value sends
            // BankId (even 0) with the flag to the bank-and-inventory query. Example: AppVersionId
            // 0, BankId 5, IsHardware true takes the third branch, and with all fields unset the
            // code falls through to GetAllTerminals.
            if (requestParameter.AppVersionId > 0)
            {
                responseParameter.Terminals = TerminalDBHelper.GetAllTerminalsByAppVersion(requestParameter.AppVersionId);
            }
            else if (requestParameter.BankId > 0 && !requestParameter.IsHardware.HasValue)
            {
                responseParameter.Terminals = TerminalDBHelper.GetAllTerminalsByBank(requestParameter.BankId);
            }
            else if (requestParameter.IsHardware.HasValue)
            {
                responseParameter.Terminals = TerminalDBHelper.GetAllTerminalsByBankAndInvetoryAllowed(requestParameter.BankId,requestParameter.IsHardware.Value);
            }
            else
            {
                responseParameter.Terminals = TerminalDBHelper.GetAllTerminals();
            }
            responseParameter.Success = SuccessEnum.Success;
        }    
    }
}
