/*
 * Starts a merchant transfer, optionally as a QR. It carries the amount, merchant and terminal
 * ids, the merchant's name, city, category and country, order and reference numbers, fixed and
 * percentage convenience fees, tip and payment limits, and a validity period. Bill number, mobile,
 * customer label, loyalty number, purpose and store label each have a value field and a matching
 * Prompt string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.UPG
{
    public class StartMerchantTransferReq
    {
        public decimal Amount { get; set; }
        public string BillNumber { get; set; }
        public int ChannelId { get; set; }
        public string ConsumerMobileNumber { get; set; }
        public decimal ConvenienceFeeFixed { get; set; }
        public decimal ConvenienceFeePercentage { get; set; }
        public string CountryCode { get; set; }
        public string CustomerLabel { get; set; }
        public bool IsQR { get; set; }
        public string LoyaltyNumber { get; set; }
        public int MaxNumberOfPayment { get; set; }
        public string MerchantCategoryCode { get; set; }
        public string MerchantCity { get; set; }
        public string MerchantName { get; set; }
        public string MID { get; set; }
        public string mVisaAccountId { get; set; }
        public string OrderId { get; set; }
        /// <summary>
        /// Each Prompt field pairs with the value field of the same name, and both are plain
        /// strings.
        /// </summary>
        public string PromptBillNumber { get; set; }
        public string PromptConsumerMobileNumber { get; set; }
        public string PromptCustomerLabel { get; set; }
        public string PromptLoyaltyNumber { get; set; }
        public string PromptPurposeOfTransaction { get; set; }
        public string PromptStoreLabel { get; set; }
        public string PurposeOfTransaction { get; set; }
        public string ReferenceNumber { get; set; }
        public string SecureHash { get; set; }
        public string StoreLabel { get; set; }
        public string TID { get; set; }
        public bool Tip { get; set; }
        /// <summary>
        /// TransactionValidity is a nullable long, so a request may set no validity at all.
        /// </summary>
        public long? TransactionValidity { get; set; }
    }
}
