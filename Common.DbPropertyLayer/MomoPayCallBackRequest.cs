/*
 * Stores one callback: its raw request and response strings, the URLs involved, status and type
 * codes as ints, and the amounts tied to a transaction and its master transaction.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MomoPayCallBackRequest
    {
        public long Id { get; set; }
        public int CallBackStatus { get; set; }
        public int CallBackType { get; set; }
        public int HostRefId { get; set; }
        public Guid IdGuid { get; set; }
        public string MerchantReference { get; set; }
        public int? MerchantRefId { get; set; }
        public string MobileNumber { get; set; }
        public string MomoPayApiPassword { get; set; }
        public string MomoPayApiUser { get; set; }
        /// <summary>
        /// MomoPaySubMerchantsData holds the sub-merchant split as a string, not as the
        /// MomoPaySubMerchantsData object of the same name. Any code that needs the object has to
        /// convert this string into it.
        /// </summary>
        public string MomoPaySubMerchantsData { get; set; }
        public string RequestStr { get; set; }
        public long? TerminalNodeId { get; set; }
        public long? TransactionId { get; set; }
        public long? MasterTransactionId { get; set; }
        /// <summary>
        /// Amounts here are longs, unlike the decimal amounts of MomoPaySubMerchantData, and
        /// casting a decimal into them drops any fractional part. TransactionAmount is required,
        /// while the delivery, logistic fee, balance and debt values may be null.
        /// </summary>
        public long TransactionAmount { get; set; }
        public long? TransactionDeliveryAmount { get; set; }
        public long? TransactionLogisticFees { get; set; }
        public long? MerchantBalance { get; set; }
        public long? MerchantDebt { get; set; }
        public bool IsProcessing { get; set; }
        public string ResponseStr { get; set; }
        public string AuthReqId { get; set; }
        public string BaseURL { get; set; }
        public string CallBackURL { get; set; }
    }
}
