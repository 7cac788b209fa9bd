using Common.Message.TerminalMessages;

namespace SOLRANEX.TerminalManagement
{
    /// <summary>
    /// The non-generic twin that the TerminalService runs, as every operation of the part has
    /// </summary>
    public class ValidateBulkTerminal : ValidateBulkTerminal<ValidateBulkTerminalReq, ValidateBulkTerminalRes>
    {
    }
}
