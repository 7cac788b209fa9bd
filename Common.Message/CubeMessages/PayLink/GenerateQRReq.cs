/*
 * Request for a merchant's QR payment code. It carries the amount twice, as a decimal Amount and
 * an int AmountTrxn, along with optional fixed and percentage convenience fees. Bill number,
 * consumer mobile, customer label, loyalty number and purpose each have a value field and a
 * matching Prompt field, while the store label has only its Prompt field. Switches select mVisa or
 * Tahweel QR, tips and the lightbox or QR-link source, and MaxNumberOfPayment sets how many
 * payments it takes.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class GenerateQRReq : PayLinkRequestBase
    {
        public decimal Amount { get; set; }
        /// <summary>
        /// An int; it holds at most 2,147,483,647 units.
        /// </summary>
        public int AmountTrxn { get; set; }
        public string BillNumber { get; set; }
        public string ConsumerMobileNumber { get; set; }
        /// <summary>
        /// The fixed fee and the percentage fee are both decimals and are zero when unset.
        /// </summary>
        public decimal ConvenienceFeeFixed { get; set; }
        public decimal ConvenienceFeePercentage { get; set; }
        public string Currency { get; set; }
        public string CustomerLabel { get; set; }
        public bool IsFromLightBox { get; set; }
        public bool IsFromQRLink { get; set; }
        public string LoyaltyNumber { get; set; }
        /// <summary>
        /// Zero when the caller leaves it unset.
        /// </summary>
        public int MaxNumberOfPayment { get; set; }
        public string MerchantReference { get; set; }
        public bool mVisaQR { get; set; }
        public string OrderId { get; set; }
        public string PromptBillNumber { get; set; }
        public string PromptConsumerMobileNumber { get; set; }
        public string PromptCustomerLabel { get; set; }
        public string PromptLoyaltyNumber { get; set; }
        public string PromptPurposeOfTransaction { get; set; }
        /// <summary>
        /// There is no StoreLabel value field beside this Prompt field.
        /// </summary>
        public string PromptStoreLabel { get; set; }
        public string PurposeOfTransaction { get; set; }
        public bool TahweelQR { get; set; }
        public bool Tip { get; set; }
        public string TransactionReference { get; set; }
        public string Validity { get; set; }
    }
}
