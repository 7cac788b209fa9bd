/*
 * An error text logged against a payment, with a long LogId, a string Id and a creation date.
 */
using Common.Message.IntegrationMessages.MPGS;
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BenefitError
    {
        public string Error { get; set; }
        public long LogId { get; set; }
        public string Id { get; set; }
        public DateTime CreationDate { get; set; }
        public string PaymentId { get; set; }
    }
}
