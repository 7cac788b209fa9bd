/*
 * The transaction part of an EMV capture: amount, authorizationCode and currency, all as strings.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class TransactionEmvCaptureReq
    {
        public string amount { get; set; }
        public string authorizationCode { get; set; }
        public string currency { get; set; }
    }
}
