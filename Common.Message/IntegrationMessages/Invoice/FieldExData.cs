/*
 * One field value for an invoice fetch, keyed by a numeric Id.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class FieldExData
    {
        public long Id { get; set; }
        public string Value { get; set; }
    }
}
