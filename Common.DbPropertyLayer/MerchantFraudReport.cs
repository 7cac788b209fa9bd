/*
 * Holds one merchant's details as reported for fraud purposes: identity, contact, address,
 * category, limits, channel flags and creation and change details. Most values here are strings,
 * including the counts and limits, so numeric checks need parsing first. ActionType is a plain int
 * whose values are set by the code that fills the row.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantFraudReport
    {
        public string AcquiringMerchantID { get; set; }
        public int ActionType { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public int? AggregatorId { get; set; }
        public string ApprovedBy { get; set; }
        public string BACC { get; set; }
        public bool CanRefund { get; set; }
        public string CommercialRegistrationNumber { get; set; }
        public string ContactNumber { get; set; }
        public DateTime? CreationDate { get; set; }
        public string CreationUser { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// DailyLimitAmount, MonthlyLimitAmount and the minimum and maximum transaction amounts are
        /// all strings; an empty or null string means no value was given.
        /// </summary>
        public string DailyLimitAmount { get; set; }
        public string EmailAddress { get; set; }
        public bool IsAggregator { get; set; }
        public bool IsSVA { get; set; }
        public DateTime? LastModificationDate { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string MaxTransactionAmount { get; set; }
        public string MaxTransactionCountPerDay { get; set; }
        /// <summary>
        /// MDREnabled and MDRExceptional are separate flags, so a merchant can have MDR on with or
        /// without exceptional rates.
        /// </summary>
        public bool MDREnabled { get; set; }
        public bool MDRExceptional { get; set; }
        public bool MeezaEnabled { get; set; }
        public string MerchantCategoryCode { get; set; }
        public string MerchantCategoryName { get; set; }
        public string MerchantCity { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MinTransactionAmount { get; set; }
        public string MonthlyLimitAmount { get; set; }
        public bool mVisaEnabled { get; set; }
        public string mVisaId { get; set; }
        public string NumberOfBranches { get; set; }
        public string NumberOfTerminals { get; set; }
        /// <summary>
        /// ParentMerchantID is a string here, while MerchantData keeps the parent as a decimal, so
        /// comparing the two needs a conversion.
        /// </summary>
        public string ParentMerchantID { get; set; }
        public bool PayLinkEnabled { get; set; }
        public bool TahweelEnabled { get; set; }
        public string TahweelId { get; set; }
        public string TahweelMobileNumber { get; set; }
    }
}
