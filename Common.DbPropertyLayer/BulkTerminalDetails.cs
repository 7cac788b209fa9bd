/*
 * One row of a bulk terminal file, holding the terminal as a string in TerminalObj together with
 * an optional decimal TerminalID and the row's messages.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkTerminalDetails
    {
        public long Id { get; set; }
        public long BulkTerminalMasterId { get; set; }
        public DateTime? CreateDate { get; set; }
        public string InsertionMessage { get; set; }
        public int RecordStatus { get; set; }
        public int RowNum { get; set; }
        public decimal? TerminalID { get; set; }
        public string TerminalObj { get; set; }
        public DateTime? UpdateDate { get; set; }
        public string ValidationMessage { get; set; }
        public int TotalCount { get; set; }
    }
}
