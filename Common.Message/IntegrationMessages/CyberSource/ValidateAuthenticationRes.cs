/*
 * Search answer whose transactions sit under the JSON key _embedded, which the member name
 * matches.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.CyberSource
{
    public class ValidateAuthenticationRes
    {
        public TransactionSearchEmbedded _embedded { get; set; }
    }
}
