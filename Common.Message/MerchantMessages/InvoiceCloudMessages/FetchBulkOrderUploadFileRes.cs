/*
 * Response message returning a single BulkOrderFile record under the inherited response base
 * fields.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class FetchBulkOrderUploadFileRes : TransformResponseBase
    {
        public BulkOrderFile BulkOrderFile { get; set; }
    }
}
