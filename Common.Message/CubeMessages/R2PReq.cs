/*
 * A request-to-pay message built on the framework's RequestBase rather than on the pay-link base,
 * so it declares its own MerchantId, TerminalId and SessionId. It gathers the payer's and
 * consumer's mobiles, the amount, currency, fees and tip, the merchant and terminal, the MoMo Pay
 * account data and QR, the bill and purpose, and the request's CUBELang language.
 */
using Common.Constants;
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.CubeMessages
{
    public class R2PReq : RequestBase
    {
        /// <summary>
        /// The amount is held twice: as this decimal and as the integer AmountTrxn below.
        /// </summary>
        public decimal Amount { get; set; }
        public int AmountTrxn { get; set; }
        public string AuditLogSessionId { get; set; }
        public string BillNumber { get; set; }
        public string ConsumerMobileNumber { get; set; }
        public decimal ConvenienceFeeFixed { get; set; }
        public decimal ConvenienceFeePercentage { get; set; }
        public int? Currency { get; set; }
        public long? CurrentUserBankId { get; set; }
        public string CustomerLabel { get; set; }
        public bool IsMoMoPay { get; set; }
        public string ISOQR { get; set; }
        public string LoyaltyNumber { get; set; }
        public string MerchantId { get; set; }
        public string MerchantReference { get; set; }
        public int MerchantRefId { get; set; }
        public string MobileNumber { get; set; }
        public long? MomoPayAccountId { get; set; }
        public string MomoPaySubMerchantsDataStr { get; set; }
        public string PayeeNote { get; set; }
        public string? PayerMessage { get; set; }
        public string PurposeOfTransaction { get; set; }
        public string ReceiverType { get; set; }
        public CUBELang RequestLanguage { get; set; }
        public string SessionId { get; set; }
        public int SystemReference { get; set; }
        public string TerminalId { get; set; }
        public long TerminalNodeId { get; set; }
        public bool Tip { get; set; }
        public string TransactionReference { get; set; }
        public long TxnId { get; set; }
        public string Validity { get; set; }
    }
}
