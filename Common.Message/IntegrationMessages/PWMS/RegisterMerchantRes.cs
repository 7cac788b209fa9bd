/*
 * Result of registering a merchant: a success flag, a message and the MerchantIdTahweel
 * identifier.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class RegisterMerchantRes
    {
        public string MerchantIdTahweel { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
