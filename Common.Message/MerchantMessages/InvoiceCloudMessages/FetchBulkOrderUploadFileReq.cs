/*
 * Request message naming one bulk order upload file by its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class FetchBulkOrderUploadFileReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
