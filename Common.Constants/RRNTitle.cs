using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public static class RRNTitle
    {
        public static string RRN { get; set; }
        public static string TahweelRef { get; set; }
        public static string UPGTxnId { get; set; }
    }
}
