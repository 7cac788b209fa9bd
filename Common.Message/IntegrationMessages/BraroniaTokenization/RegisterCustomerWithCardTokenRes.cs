/*
 * Answer to a registration with a card: the new CustomerId and Token, a Success flag, and a
 * message.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BraroniaTokenization
{
    public class RegisterCustomerWithCardTokenRes
    {
        public string CustomerId { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        public string Token { get; set; }
    }
}
