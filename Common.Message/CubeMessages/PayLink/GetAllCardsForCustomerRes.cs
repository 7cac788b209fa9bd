using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The customer's kept cards
    /// </summary>
    public class GetAllCardsForCustomerRes : PayLinkResponseBase
    {
        public List<CustomerCardToken> Cards { get; set; }
    }
}
