/*
 * Card data with number, Expiry and EmvRequest; Provided holds one of these in its card property.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class CardEmv
    {
        public Expiry expiry { get; set; }
        public string number { get; set; }
        public EmvRequest emvRequest { get; set; }
    }
}
