/*
 * Answer to a points balance check: whether paying by points is allowed, whether points cover the
 * whole amount, the card's total touch points, the host, and how the amount and tips split between
 * card and points.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class CheckCardBalanceForPointRes : PayLinkResponseBase
    {
        public bool CanPayTotalAmountByPoint { get; set; }
        /// <summary>
        /// Several values come both raw and as a matching Formatted string.
        /// </summary>
        public string EquivalentAmount { get; set; }
        public string EquivalentAmountFormatted { get; set; }
        public int HostID { get; set; }
        public bool IsAllowPayByPoint { get; set; }
        public decimal TotalAmountFromCard { get; set; }
        public decimal TotalAmountFromPoint { get; set; }
        public decimal TotalAmountWithTips { get; set; }
        public string TotalAmountWithTipsFormatted { get; set; }
        public decimal TotalTipsFormPoint { get; set; }
        public decimal TotalTipsFromCard { get; set; }
        public string TotalTouchPoints { get; set; }
        public string TotalTouchPointsFormatted { get; set; }
    }
}
