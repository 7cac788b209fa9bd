using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.Adapters
{
    public class NPSMessagesAdapter : MessagesAdapter
    {
        public void ConvertFromExternalResponse(ExternalResponseBase response, ExecuteTransactionRes executeRes)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
