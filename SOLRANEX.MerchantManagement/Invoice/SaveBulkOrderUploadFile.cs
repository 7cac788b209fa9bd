/*
 * Binds the same-named generic base class to the SaveBulkOrderUploadFileReq and
 * SaveBulkOrderUploadFileRes message types, adding nothing of its own.
 */
using Common.Message.MerchantMessages.InvoiceCloudMessages;

namespace SOLRANEX.MerchantManagement.Invoice
{
    public class SaveBulkOrderUploadFile : SaveBulkOrderUploadFile<SaveBulkOrderUploadFileReq, SaveBulkOrderUploadFileRes>
    {
    }
}
