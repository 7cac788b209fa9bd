/*
 * Holds one bank's subscription fee figures. Each ...Fees property from Activation through Paylink
 * is paired with a matching ...FeesCount property.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class SubscriptionFees
    {
        /// <summary>
        /// Every fee and count is an int, so none carries a fractional part, and an unset one reads
        /// 0.
        /// </summary>
        public int ActivationFees { get; set; }
        public int ActivationFeesCount { get; set; }
        public int AggregatorFees { get; set; }
        public int AggregatorFeesCount { get; set; }
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public int DigQRFees { get; set; }
        public int DigQRFeesCount { get; set; }
        public int ECommerceFees { get; set; }
        public int ECommerceFeesCount { get; set; }
        public int MaintenanceFees { get; set; }
        public int MaintenanceFeesCount { get; set; }
        public int MerchantAppFees { get; set; }
        public int MerchantAppFeesCount { get; set; }
        public int MiniPOSFees { get; set; }
        public int MiniPOSFeesCount { get; set; }
        public int MobileSDKFees { get; set; }
        public int MobileSDKFeesCount { get; set; }
        public int PaylinkFees { get; set; }
        public int PaylinkFeesCount { get; set; }
        /// <summary>
        /// SMSFees and SystemMaintenanceFee stand alone, with no count property beside them.
        /// </summary>
        public int SMSFees { get; set; }
        public int SystemMaintenanceFee { get; set; }
    }
}
