/*
 * Records an mVisa advice by its RRN string and creation date.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class mVisaAdvice
    {
        public long Id { get; set; }
        public DateTime CreationDate { get; set; }
        public string RRN { get; set; }
    }
}
