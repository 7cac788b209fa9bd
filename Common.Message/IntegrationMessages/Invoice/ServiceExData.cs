/*
 * A service entry: a nullable Amount, an Id, and its own field list named Fileds.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class ServiceExData
    {
        public decimal? Amount { get; set; }
        public List<FieldExData> Fileds { get; set; }
        public long Id { get; set; }
    }
}
