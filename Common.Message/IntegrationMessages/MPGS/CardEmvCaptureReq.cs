/*
 * Has the same three members as CardEmv (emvRequest, expiry and number), but is declared as a
 * separate type.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class CardEmvCaptureReq
    {
        public EmvRequest emvRequest { get; set; }
        public Expiry expiry { get; set; }
        public string number { get; set; }
    }
}
