/*
 * The capital Transaction, holding only a reference string.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class Transaction
    {
        public string reference { get; set; }
    }
}
