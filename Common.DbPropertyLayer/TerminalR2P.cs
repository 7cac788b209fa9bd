/*
 * Carries one terminal's id, status, type and merchant link, as read for checking bulk
 * request-to-pay rows.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TerminalR2P
    {
        public bool IsPrimary { get; set; }
        public int MerchantRefId { get; set; }
        public int Status { get; set; }
        public decimal? TerminalID { get; set; }
        public int TerminalTypeId { get; set; }
    }
}
