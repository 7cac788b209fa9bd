/*
 * Request that carries a transaction to capture: the amount, card data (PAN, expiry date, CVV2,
 * track 2, PIN block, chip data), 3-D Secure results, order, network and merchant references,
 * mobile number and email, notification flags and the request language.
 */
using Common.Constants;
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.Framework.core
{
    public class CaptureTransactionBaseReq : RequestBase
    {
        public decimal Amount { get; set; }
        public string CVV2 { get; set; }
        public string email { get; set; }
        public string ExpiryDate { get; set; }
        public string FingerPrintReference { get; set; }
        public string ICCardSystemRelatedData { get; set; }
        public bool IsNotify { get; set; }
        public string MerchantReference { get; set; }
        public string MobileNo { get; set; }
        public string MotoFlag { get; set; }
        public string NetworkReference { get; set; }
        public bool NotifyOrderPayment { get; set; }
        public string OrderId { get; set; }
        public string PAN { get; set; }
        public string PinBlock { get; set; }
        public string STAN { get; set; }
        /// <summary>
        /// The terminal id is a nullable decimal here, not a string as in AMSReq.
        /// </summary>
        public decimal? TerminalId { get; set; }
        /// <summary>
        /// ThreeDSECI, ThreeDSenrolled, ThreeDSstatus and ThreeDSXID hold the 3-D Secure results as
        /// strings.
        /// </summary>
        public string ThreeDSECI { get; set; }
        public string ThreeDSenrolled { get; set; }
        public string ThreeDSstatus { get; set; }
        public string ThreeDSXID { get; set; }
        public string Track2Data { get; set; }
        /// <summary>
        /// TransactionId is an int here, while several other requests in this namespace use long.
        /// </summary>
        public int TransactionId { get; set; }
        public string VerToken { get; set; }
        public string VerType { get; set; }
        public CUBELang RequestLanguage { get; set; }
    }
}
