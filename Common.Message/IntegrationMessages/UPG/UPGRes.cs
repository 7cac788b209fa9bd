using Common.Message.IntegrationMessages;

namespace Common.Message.IntegrationMessages.UPG
{
    /// <summary>
    /// The UPG host's answer to a UPG request
    /// </summary>
    public class UPGRes : ExternalUPGResponseBase
    {
    }
}
