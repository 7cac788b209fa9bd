/*
 * A session reference made of an id string and a version string.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class PaySession
    {
        public string id { get; set; }
        public string version { get; set; }
    }
}
