using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Samsung
{
    /// <summary>
    /// A transaction that Samsung Pay's online payment service opens for the merchant (its service id): the order's number, its
    /// amount in the currency's major unit and where Samsung Pay returns the payer
    /// </summary>
    public class CreateTransactionReq : ExternalRequestBase
    {
        public string serviceId { get; set; }
        public string callback { get; set; }
        public string orderNumber { get; set; }
        public string merchantName { get; set; }
        public string merchantReference { get; set; }
        public string currency { get; set; }
        public string total { get; set; }
    }
}
