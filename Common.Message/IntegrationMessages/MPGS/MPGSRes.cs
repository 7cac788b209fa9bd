/*
 * The gateway reply over ExternalResponseBase. PascalCase OrderId, TransactionId and RoutingResult
 * sit next to lower-case result, error, order, response, session and transaction members. The
 * transaction member is the lower-case type holding amount and authorizationCode.
 */
using Common.Constants;
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSRes : ExternalResponseBase
    {
        public string OrderId { get; set; }
        public string result { get; set; }
        public string TransactionId { get; set; }
        public RoutingResult RoutingResult { get; set; }
        public AuthorizationResponse authorizationResponse { get; set; }
        public Error error { get; set; }
        public Order order { get; set; }
        public Response response { get; set; }
        public Session session { get; set; }
        public transaction transaction { get; set; }
    }
}
