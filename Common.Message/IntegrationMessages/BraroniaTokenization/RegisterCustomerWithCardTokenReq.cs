/*
 * Like the token request, but it also registers the customer: it carries the customer's email and
 * name instead of a CustomerId, with the same card fields, payment method enum, and IsDefault and
 * Verify flags.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BraroniaTokenization
{
    public class RegisterCustomerWithCardTokenReq
    {
        public string CardAliasName { get; set; }
        public string CardHolderName { get; set; }
        public string CardNumber { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerName { get; set; }
        public string CVC { get; set; }
        public string ExpDate { get; set; }
        public bool IsDefault { get; set; }
        public BraroNiaTokenPaymentMethod PaymentMethod { get; set; }
        public bool Verify { get; set; }
    }
}
