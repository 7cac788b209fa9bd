/*
 * External request members used across Apple Pay operations: a transaction type from
 * ApplePayConstants, a list of domain names, and merchant identification strings.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.ApplePay
{
    public class SharedReq : ExternalRequestBase
    {
        public ApplePayConstants.TrasnactionType ApplePayTransactionType { get; set; }
        public List<string> DomainNames { get; set; }
        public string EncryptTo { get; set; }
        public string InternalMerchantIdentifier { get; set; }
        public string PartnerMerchantName { get; set; }
    }
}
