/*
 * Pairs an int Id with an internal merchant identifier string.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ApplePayAccount
    {
        public string InternalMerchantIdentifier { get; set; }
        public int Id { get; set; }
    }
}
