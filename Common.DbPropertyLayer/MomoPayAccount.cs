/*
 * Describes an account as a mobile number, API user values and a set of boolean switches. Each
 * bool defaults to false, so an object built without setting them has every switch off.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MomoPayAccount
    {
        public string MomoPayMobileNumber { get; set; }
        public long Id { get; set; }
        public bool EnableMomoQRGenerator { get; set; }
        public bool IsCommission { get; set; }
        public bool IsDelivery { get; set; }
        public bool IsLogisticFees { get; set; }
        public bool IsMaster { get; set; }
        public string APIUserId { get; set; }
        public string APIUserPassword { get; set; }
        public bool AllowTransferCommissionAmount { get; set; }
    }
}
