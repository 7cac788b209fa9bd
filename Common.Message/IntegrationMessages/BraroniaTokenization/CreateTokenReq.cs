/*
 * Request to tokenize a card for an existing customer given by CustomerId. Card number, holder,
 * alias, CVC and expiry are strings; the payment method is an enum; IsDefault and Verify are
 * flags.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BraroniaTokenization
{
    public class CreateTokenReq
    {
        public string CardAliasName { get; set; }
        public string CardHolderName { get; set; }
        public string CardNumber { get; set; }
        public string CustomerId { get; set; }
        public string CVC { get; set; }
        public string ExpDate { get; set; }
        public bool IsDefault { get; set; }
        public BraroNiaTokenPaymentMethod PaymentMethod { get; set; }
        public bool Verify { get; set; }
    }
}
