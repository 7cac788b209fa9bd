using Common.Message.CubeMessages;
using SOLRANEX.ISOEngine;
using Common.Message.IntegrationMessages;

namespace SOLRANEX.Adapters
{
    public class MVISAMessagesAdapter : MessagesAdapter
    {
        public void ConvertFromExternalResponse(IsoMessage isoMessage, ExecuteTransactionRes responseFromExternalResponse)
        {
            ConvertFromExternalResponse(new IsoMessageRes { ISO = isoMessage.ToString() }, responseFromExternalResponse);
        }
    }
}
