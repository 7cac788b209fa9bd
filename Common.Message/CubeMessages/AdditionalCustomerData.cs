/*
 * Extra customer details on a transaction: optional additional fees, a second currency with its
 * value, the customer's mobile, the merchant's own customer id and a message.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages
{
    public class AdditionalCustomerData
    {
        public decimal? AdditionalFees { get; set; }
        public string CurrencyTwo { get; set; }
        public string CurrencyTwoValue { get; set; }
        public string CustomerMobile { get; set; }
        public string MerchantCustomerId { get; set; }
        public string MessageCustomer { get; set; }
    }
}
