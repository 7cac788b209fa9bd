/*
 * Account settings for a merchant on a bank host: key id, secret key, API key and its identifier,
 * merchant id and certification number, plus the bank, host and merchant reference ids. IsDeleted
 * marks an entry as removed.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class CyberSourceAccountVM
    {
        public string KeyId { get; set; }
        public string MerchantId { get; set; }
        public string SecretKey { get; set; }
        public long BankHostId { get; set; }
        public bool IsDeleted { get; set; }
        public string APIKey { get; set; }
        public string APIKeyIdentifier { get; set; }
        public int Id { get; set; }
        public int MerchantRefId { get; set; }
        public long BankId { get; set; }
        public int HostRefId { get; set; }
        public string ThirdPartyCertificationNumber { get; set; }
    }
}
