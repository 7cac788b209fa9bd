/*
 * Returns the uploaded bulk order file whose id matches the request's Id, using
 * BulkOrderFileDBHelper.
 */
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement.Invoice
{
    /// <summary>
    /// Fetches an uploaded bulk order file by its id
    /// </summary>
    public class GetBulkOrderUpload : TransformOperationBase<FetchBulkOrderUploadFileReq, FetchBulkOrderUploadFileRes>
    {
        protected override void Execute(FetchBulkOrderUploadFileReq requestParameter, FetchBulkOrderUploadFileRes responseParameter)
        {
            // No null check follows, so the response holds whatever GetBulkOrderFile returned and
            // still reports success.
            responseParameter.BulkOrderFile = BulkOrderFileDBHelper.GetBulkOrderFile(requestParameter.Id);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
