/*
 * Holds a document attached to a merchant, with its file name and path, creation and last-update
 * dates and a deletion flag.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantDocuments
    {
        public long Id { get; set; }
        public DateTime CreationDate { get; set; }
        public int? DocumentId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime? LastUpdateDate { get; set; }
        /// <summary>
        /// MerchantRefID links the document to Merchant.MerchantRefId; the name uses a capital D,
        /// which mappings must match.
        /// </summary>
        public int MerchantRefID { get; set; }
    }
}
