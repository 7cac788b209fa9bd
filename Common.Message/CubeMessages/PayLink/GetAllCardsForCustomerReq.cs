using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the cards that the tokenization service keeps for the customer (its TokenCustomerId)
    /// </summary>
    public class GetAllCardsForCustomerReq : PayLinkRequestBase
    {
        public string TokenCustomerId { get; set; }
    }
}
