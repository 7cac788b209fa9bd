/*
 * Request message describing a bulk order file by name, path and description, with a long
 * MerchantRefID and an integer TotalNumberOfOrders count.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SaveBulkOrderUploadFileReq : TransformRequestBase
    {
        public string FileDescription { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long MerchantRefID { get; set; }
        public int TotalNumberOfOrders { get; set; }
    }
}
