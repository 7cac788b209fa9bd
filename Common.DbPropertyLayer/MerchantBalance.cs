/*
 * Holds a merchant's two balances next to its acquirer id and name.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantBalance
    {
        public string AcquirerId { get; set; }
        /// <summary>
        /// amsBalance and shadowBalance are lower-case and nullable; either may be null when no
        /// figure is known.
        /// </summary>
        public decimal? amsBalance { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public decimal? shadowBalance { get; set; }
        public int TotalCount { get; set; }
    }
}
