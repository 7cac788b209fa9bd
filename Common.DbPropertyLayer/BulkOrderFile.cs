/*
 * A bulk order file for a merchant, with success and failed order counts, an error file path, and
 * a Status held as text rather than an int code.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkOrderFile
    {
        public int TotalCount { get; set; }
        public DateTime CreateionTime { get; set; }
        public string ErrorFilePath { get; set; }
        public int FaildOrderCount { get; set; }
        public string FileDescription { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long Id { get; set; }
        public int MerchantRefID { get; set; }
        public string Status { get; set; }
        public int SuccessOrderCount { get; set; }
        public int TotalNumberOfOrders { get; set; }
    }
}
