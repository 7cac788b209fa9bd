/*
 * Holds a merchant document's file name and path, with an optional document id and a deletion
 * flag.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantDocument
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int? DocumentId { get; set; }
        public bool IsDeleted { get; set; }
    }
}
