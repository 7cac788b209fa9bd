/*
 * Flat export row in which every field is a string, amounts and dates included. Values are carried
 * as formatted text, and no numeric or date type is enforced.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class ExportTransactionData
    {
        /// <summary>
        /// Amount, ConvFees, Fees, Tips, NetAmount and TotalAmount are separate strings, and
        /// nothing here computes one from the others.
        /// </summary>
        public string Amount { get; set; }
        public string AuthCode { get; set; }
        public string BillerNumber { get; set; }
        public string Branch { get; set; }
        public string CardRef { get; set; }
        public string ConsumerMobNumber { get; set; }
        public string ConvFees { get; set; }
        public string Currency { get; set; }
        public string CustomerLabel { get; set; }
        /// <summary>
        /// Date is plain text, so its layout depends entirely on the code that fills it.
        /// </summary>
        public string Date { get; set; }
        public string Email { get; set; }
        public string Fees { get; set; }
        public string HostName { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceReference1 { get; set; }
        public string LoyaltyNumber { get; set; }
        public string MerchantAcquirerId { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantReference { get; set; }
        /// <summary>
        /// Mobile, Mobile_Email and MobileNumber are three independent fields, and setting one does
        /// not set the others.
        /// </summary>
        public string Mobile { get; set; }
        public string Mobile_Email { get; set; }
        public string MobileNumber { get; set; }
        public string NetAmount { get; set; }
        public string NetworkReference { get; set; }
        public string OrderID { get; set; }
        public string OrignalTransaction { get; set; }
        public string PayerSchemeName { get; set; }
        public string PurposeOfTransaction { get; set; }
        public string Response { get; set; }
        /// <summary>
        /// RRN, Stan, NetworkReference and SystemReference are kept as separate strings with no
        /// link between them here.
        /// </summary>
        public string RRN { get; set; }
        public string Stan { get; set; }
        public string SystemReference { get; set; }
        /// <summary>
        /// The Terminal_ fields use underscores, unlike most other properties in this class.
        /// </summary>
        public string Terminal_Id { get; set; }
        public string Terminal_Name { get; set; }
        public string Terminal_Type { get; set; }
        public string Tips { get; set; }
        public string TotalAmount { get; set; }
        public string Type { get; set; }
        public string URN { get; set; }
    }
}
