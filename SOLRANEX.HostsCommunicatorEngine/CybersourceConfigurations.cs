/*
 * Per-message settings that add these to the IsWebRequest flag: a merchant id, a key id and secret
 * key, a POS entry mode, a third-party certification number, a transaction number and a
 * CyberSourceConstants transaction type.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class CybersourceConfigurations : AdditionalConfigurations
    {
        public string CyberMerchantId { get; set; }
        public string CyberSourceKeyId { get; set; }
        public string CyberSourceSecretKey { get; set; }
        public string POSEntryMode { get; set; }
        public string ThirdPartyCertificationNumber { get; set; }
        public string TranactionNo { get; set; }
        public CyberSourceConstants.TrasnactionType TxnTypeId { get; set; }
    }
}
