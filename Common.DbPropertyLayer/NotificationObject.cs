/*
 * Gathers a notification's display values into one object: user and bank names, payment details,
 * and amounts already formatted as strings.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class NotificationObject
    {
        public string BankName { get; set; }
        public string FullName { get; set; }
        public decimal? MerchantId { get; set; }
        public string Password { get; set; }
        public string SystemName { get; set; }
        public string UserName { get; set; }
        public string UserRoleName { get; set; }
        /// <summary>
        /// The amount, tip and total fields are preformatted strings, so no arithmetic or currency
        /// formatting happens here. IsArabic is a bool that defaults to false.
        /// </summary>
        public string AmountFormatted { get; set; }
        public string InvoicePaymentMethod { get; set; }
        public bool IsArabic { get; set; }
        public string MerchantName { get; set; }
        public string MerchantReference { get; set; }
        public string OrderId { get; set; }
        public string PaidDate { get; set; }
        public string PayerName { get; set; }
        public string PaymentRefNumber { get; set; }
        public string RelatedTxnTotalAmount { get; set; }
        public string TipFormatted { get; set; }
        public string TotalAmountFormatted { get; set; }
        public string TotalAmountWithoutAnotherTxnFormatted { get; set; }
        /// <summary>
        /// TransactionType is an int code here, unlike the string TransactionType of
        /// MerchantSettlementTransactionSVA.
        /// </summary>
        public int TransactionType { get; set; }
    }
}
