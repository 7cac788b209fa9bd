using Common.Message.CubeMessages;
using SOLRANEX.ISOEngine;
using System;

namespace SOLRANEX.Adapters
{
    public class MVISAMessagesAdapter : MessagesAdapter
    {
        public void ConvertFromExternalResponse(IsoMessage isoMessage, ExecuteTransactionRes responseFromExternalResponse)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
