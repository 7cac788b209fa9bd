/*
 * Extends ExternalResponseBase with the MOMOPay transaction type, the HttpStatusCode of the call,
 * the reply as a string and the URL that was called.
 */
using Common.Constants;
using System.Net;
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class MOMOPayExternalRes : ExternalResponseBase
    {
        public MOMOPayConstants.MOMOPayTransactionType MoMoPayTxnTypeId { get; set; }
        public HttpStatusCode ResponseCode { get; set; }
        public string ResponseStr { get; set; }
        public string URL { get; set; }
    }
}
