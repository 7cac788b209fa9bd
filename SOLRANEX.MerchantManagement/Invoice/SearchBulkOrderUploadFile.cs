/*
 * Non-generic shortcut that binds SearchBulkOrderUploadFile to the invoice cloud search request
 * and response messages.
 */
namespace SOLRANEX.MerchantManagement.Invoice
{
    public class SearchBulkOrderUploadFile: SearchBulkOrderUploadFile<Common.Message.MerchantMessages.InvoiceCloudMessages.SearchBulkOrderUploadFileReq, Common.Message.MerchantMessages.InvoiceCloudMessages.SearchBulkOrderUploadFileRes>
    {
    }
}
