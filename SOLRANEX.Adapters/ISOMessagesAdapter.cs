using Common.Constants;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.Adapters
{
    public class ISOMessagesAdapter : MessagesAdapter
    {
        public ExternalResponseBase SendBatch(ExecuteTransactionReq transaction, MessageFormat messageFormat)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
