/*
 * Holds a survey's id, title, active flag and creation date, plus a TotalCount int that reads 0
 * when unset.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Survey
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreateDate { get; set; }
        public int TotalCount { get; set; }
    }
}
