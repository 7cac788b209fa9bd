/*
 * A per-bank, per-date balance row; the opening, movement and closing figures are stored as
 * strings.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BankSVANodeReport
    {
        public long Id { get; set; }
        public long? BankId { get; set; }
        public string ClosingBalance { get; set; }
        public string FundMovement { get; set; }
        public string OpeningBalance { get; set; }
        public DateTime? SVADate { get; set; }
    }
}
