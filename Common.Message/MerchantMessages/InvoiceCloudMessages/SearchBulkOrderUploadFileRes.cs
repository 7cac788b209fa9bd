/*
 * Response message returning a list of BulkOrderFile records with an integer TotalCount set
 * separately from the list.
 */
using System;
using Common.DbPropertyLayer;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SearchBulkOrderUploadFileRes : TransformResponseBase
    {
        public List<BulkOrderFile> BulkOrdersUpload { get; set; }
        public int TotalCount { get; set; }
    }
}
