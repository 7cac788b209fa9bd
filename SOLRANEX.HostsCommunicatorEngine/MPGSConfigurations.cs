/*
 * Per-message settings that add these to IsWebRequest: an API user and password, order and
 * transaction numbers, a 3-D Secure id with a version flag, auth-capture choices, a sub-merchant
 * flag, merchant and terminal ids, and a TransactionType. MerchantId here is a decimal, unlike the
 * string MerchantId on HostsCommunicatorWithVariables.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class MPGSConfigurations : AdditionalConfigurations
    {
        public string _3DSecureId { get; set; }
        public string AuthCode { get; set; }
        public bool MerchantIsAuthCapture { get; set; }
        public bool MerchantIsAuthCaptureOneShot { get; set; }
        public string MerchantName { get; set; }
        public string MPGSPass { get; set; }
        public string MPGSUser { get; set; }
        public string OrderId { get; set; }
        public string POSEntryMode { get; set; }
        public string TranactionNo { get; set; }
        public string URL { get; set; }
        public MPGSConstants.TransactionType TrxnType { get; set; }
        public bool Is3ds2 { get; set; }
        public bool IsSubMerchant { get; set; }
        public decimal MerchantId { get; set; }
        public decimal TerminalId { get; set; }
    }
}
