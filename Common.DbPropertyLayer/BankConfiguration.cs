/*
 * Holds one bank's switches for the channels and features it offers, along with its acquirer codes
 * and its host references for notifications and points. Each flag is a plain bool, so an unset
 * flag reads false.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BankConfiguration
    {
        public long BankId { get; set; }
        public long Id { get; set; }
        public bool DigQR_IsmVisa { get; set; }
        public bool DigQR_IsTahweel { get; set; }
        public bool DomesticRoute { get; set; }
        public bool Ecommerce_ICS_IsMiGS { get; set; }
        /// <summary>
        /// Both host references are nullable ints, so a bank may have neither set, and null is
        /// distinct from 0.
        /// </summary>
        public int? HostRefIdForNotification { get; set; }
        public int? HostRefIdForPoints { get; set; }
        public bool IsBenefit { get; set; }
        public bool IsDigQR { get; set; }
        public bool IsEcommerce { get; set; }
        public bool IsEcommerce_ICS { get; set; }
        public bool IsEcommerce_NPG { get; set; }
        public bool IsEcommerce_NPS { get; set; }
        public bool IsPayShield { get; set; }
        public bool IsPos { get; set; }
        public bool IsPos_ICS { get; set; }
        public bool IsPos_NPS { get; set; }
        public bool Pos_ICS_IsMiGS { get; set; }
        public bool AllowSendEmailUsingSMTP { get; set; }
        public string SupportTicketEmail { get; set; }
        public bool IsDisputeEnabled { get; set; }
        public bool Ecommerce_ICS_IsBankHost { get; set; }
        public string mVisaBin { get; set; }
        public bool Pos_ICS_IsBankHost { get; set; }
        /// <summary>
        /// DomainNames is a single string, so a reader must split out any list of domains held
        /// inside it.
        /// </summary>
        public string DomainNames { get; set; }
        public string EncryptTo { get; set; }
        public bool IsApplePay { get; set; }
        public string PartnerMerchantName { get; set; }
        public bool YallaPay { get; set; }
        public bool IsMerchantApp { get; set; }
        public bool IsMobileSDK { get; set; }
        public bool VPOSEnabled { get; set; }
        public bool IgnoreDMCardNotPresent { get; set; }
        public bool IgnoreDMCardPresent { get; set; }
        /// <summary>
        /// The acquirer codes are strings, one per channel, and any of them may be null.
        /// </summary>
        public string NPGECommerceAcquirerCode { get; set; }
        public string NPSECommerceAcquirerCode { get; set; }
        public string NPSPOSAcquirerCode { get; set; }
        public string mVisaAcquirerCode { get; set; }
    }
}
