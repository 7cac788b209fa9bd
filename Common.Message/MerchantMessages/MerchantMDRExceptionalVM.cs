/*
 * View model for one exceptional MDR rule, carried in lists by FetchMerchantMDRTemplateRes and
 * SaveMerchantReq. Ranges and values such as amounts, bins, dates, installment months and MDR
 * limits are all held as strings, so nothing is parsed here. The Is...Rule flags and IsInstallment
 * are separate booleans, so more than one can be true at once.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class MerchantMDRExceptionalVM
    {
        public int ChanelId { get; set; }
        public long Id { get; set; }
        public bool IsDeleted { get; set; }
        public string RuleOrder { get; set; }
        public int TerminalTypeId { get; set; }
        public string AmountFrom { get; set; }
        public string AmountTo { get; set; }
        public string BinFrom { get; set; }
        public string BinTo { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string InstallmentMonths { get; set; }
        public string MaxMDRLimits { get; set; }
        public string MDRFlat { get; set; }
        public Guid MDRGuid { get; set; }
        public string MDRValue { get; set; }
        public string MerchantCatCodeId { get; set; }
        public string MerchantId { get; set; }
        /// <summary>
        /// A long id kept apart from this item's own Id and set independently of it.
        /// </summary>
        public long MerchantMDRExpTemplateId { get; set; }
        public string MinMDRLimits { get; set; }
        /// <summary>
        /// A typed object, unlike the string-valued rule fields around it.
        /// </summary>
        public TahweelScheme TahweelScheme { get; set; }
        public bool IsAmountRule { get; set; }
        public bool IsBinRule { get; set; }
        public bool IsInstallment { get; set; }
        public bool IsMCCRule { get; set; }
        public bool IsMIDRule { get; set; }
        public bool IsSeasonalRule { get; set; }
    }
}
