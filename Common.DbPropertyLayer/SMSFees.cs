/*
 * Holds a count and a decimal fee sum, both defaulting to zero.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class SMSFees
    {
        public int TotalCount { get; set; }
        public decimal TotalFee { get; set; }
    }
}
