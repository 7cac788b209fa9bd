using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using System;

namespace SOLRANEX.Adapters
{
    public class NPGMessagesAdapter : MessagesAdapter
    {
        public void ConvertFromExternalResponse(IsoMessageRes transactionRes, ExecuteTransactionRes wsResponse)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
