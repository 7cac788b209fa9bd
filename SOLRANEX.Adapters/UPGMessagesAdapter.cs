using Common.Constants;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.UPG;

namespace SOLRANEX.Adapters
{
    /// <summary>
    /// The UPG host takes the UPG request as it is
    /// </summary>
    public class UPGMessagesAdapter : MessagesAdapter
    {
        public ExternalUPGRequestBase ConvertToExternalRequest(UPGReq UPGMessage, MessageFormat messageFormat)
        {
            return UPGMessage;
        }
    }
}
