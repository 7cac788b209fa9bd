/*
 * Holds a merchant's balance row; Balance is a whole-number long, while MaxBalanceLimit is an
 * optional decimal.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AMSBalance
    {
        public long AMSBalanceId { get; set; }
        public long Balance { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public decimal? MaxBalanceLimit { get; set; }
        public int MerchantRefID { get; set; }
    }
}
