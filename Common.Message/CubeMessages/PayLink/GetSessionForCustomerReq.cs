using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks the tokenization service for a session of the customer (its TokenCustomerId) in which the page shows its kept cards
    /// </summary>
    public class GetSessionForCustomerReq : PayLinkRequestBase
    {
        public string TokenCustomerId { get; set; }
    }
}
