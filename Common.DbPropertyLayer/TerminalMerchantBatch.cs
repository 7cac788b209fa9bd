/*
 * Holds one merchant batch on a terminal node: the batch id as a decimal, open and close dates,
 * who closed it, and an int status.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TerminalMerchantBatch
    {
        public long Id { get; set; }
        public long MerchantRefId { get; set; }
        public decimal BatchId { get; set; }
        public DateTime CloseDate { get; set; }
        public string ClosedBy { get; set; }
        public int NodeId { get; set; }
        public DateTime OpenDate { get; set; }
        public int Status { get; set; }
    }
}
