/*
 * Response that describes a merchant's channel setup: which payment channels and gateways are
 * allowed or enabled, the account ids for each gateway, the notification URLs and their keys,
 * location, terms and conditions, and the ids used for support services. PWMSRefundReq carries a
 * whole instance of it as MerchantChannel.
 */
using Common.Message.MerchantMessages;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class FetchMerchantChannelRes : TransformResponseBase
    {
        public string Address1 { get; set; }
        public string AggNotifySecretKey { get; set; }
        public string AggNotifyURL { get; set; }
        /// <summary>
        /// AmountEnforce3DS is a nullable amount, kept separate from the Enforce3DSecure flag.
        /// </summary>
        public decimal? AmountEnforce3DS { get; set; }
        public long? CategoryCodeId { get; set; }
        public long? CountryId { get; set; }
        /// <summary>
        /// Although the name is singular, this holds a list of CyberSource account view models;
        /// MiGSAccountId and MPGSAccountId are lists in the same way.
        /// </summary>
        public List<CyberSourceAccountVM> CyberSourceAccountId { get; set; }
        public long? DigitalQRTerminalId { get; set; }
        public bool Enforce3DSecure { get; set; }
        public long? EPGAccountId { get; set; }
        public bool IsAllowCard { get; set; }
        public bool IsAllowmVisa { get; set; }
        public bool IsAllowPoint { get; set; }
        public bool IsAllowTahweel { get; set; }
        /// <summary>
        /// The general IsAuthCapture flag sits beside separate per-gateway flags for CyberSource,
        /// EPG, MPGS and one-shot MPGS.
        /// </summary>
        public bool IsAuthCapture { get; set; }
        public bool IsAuthCaptureCyberSource { get; set; }
        public bool IsAuthCaptureEPG { get; set; }
        public bool IsAuthCaptureMPGS { get; set; }
        public bool IsAuthCaptureOneShotMPGS { get; set; }
        public bool IsBankActive { get; set; }
        public bool IsBenefit { get; set; }
        public bool IsDigitalQR { get; set; }
        public bool IsDomesticRoute { get; set; }
        public bool IsInvoiceCloud { get; set; }
        public bool IsMeeza { get; set; }
        public bool IsMeezaDigitalEnabled { get; set; }
        public bool IsMeezaPreAuth { get; set; }
        public bool IsmVisa { get; set; }
        public bool IsmVisaEnabled { get; set; }
        public bool IsNPG { get; set; }
        public bool IsPayLink { get; set; }
        public bool IsPayShield { get; set; }
        public bool IsPresentment { get; set; }
        public bool IsR2PBulk { get; set; }
        public bool IsSetmVisaBinRange { get; set; }
        public bool IsSingleMessageForMeeza { get; set; }
        public bool IsTahweel { get; set; }
        public bool IsTerminalsActive { get; set; }
        public bool IsUPG { get; set; }
        public string Lang { get; set; }
        public string Lat { get; set; }
        public long? MasterPathAccountId { get; set; }
        /// <summary>
        /// Support services use three values: an acquirer id string, a decimal merchant id and an
        /// int reference id.
        /// </summary>
        public string MerchantAcqIdForSupportServices { get; set; }
        public decimal MerchantIdForSupportServices { get; set; }
        public string MerchantName { get; set; }
        public int MerchantRefIdForSupportServices { get; set; }
        public string MerchantSecureKey { get; set; }
        public List<MiGSAccountVM> MiGSAccountId { get; set; }
        public List<MPGSAccountVM> MPGSAccountId { get; set; }
        public long? mVisaAccountId { get; set; }
        /// <summary>
        /// NotifyURL goes with NotifySecretKey, and AggNotifyURL with AggNotifySecretKey, giving
        /// two URL and key pairs.
        /// </summary>
        public string NotifySecretKey { get; set; }
        public string NotifyURL { get; set; }
        public long? StateId { get; set; }
        public string TermsAndConditions { get; set; }
        public bool TermsAndConditionsEnabled { get; set; }
        public long? TouchPointAccountId { get; set; }
        public string UPGAccessKey { get; set; }
        public long? UPGAccountId { get; set; }
        /// <summary>
        /// UPGMerchantId is a decimal, like MerchantIdForSupportServices and the MerchantId in
        /// FetchMerchantChannelReq; the UPG access key, secret key and account id sit beside it.
        /// </summary>
        public decimal UPGMerchantId { get; set; }
        public string UPGSecretKey { get; set; }
        public long? WalletAccountId { get; set; }
        /// <summary>
        /// WebTerminalId and DigitalQRTerminalId are nullable, so a merchant can be returned
        /// without either terminal.
        /// </summary>
        public long? WebTerminalId { get; set; }
    }
}
