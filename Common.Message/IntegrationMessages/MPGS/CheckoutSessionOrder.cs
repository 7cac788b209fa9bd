/*
 * Order data for the checkout and authentication requests. Unlike Order, its amount is a nullable
 * decimal and it has a reference field.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class CheckoutSessionOrder
    {
        public decimal? amount { get; set; }
        public string id { get; set; }
        public string reference { get; set; }
        public string currency { get; set; }
        public SubMerchant subMerchant { get; set; }
    }
}
