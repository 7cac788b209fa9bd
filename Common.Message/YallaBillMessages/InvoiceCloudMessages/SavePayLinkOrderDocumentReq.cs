/*
 * Request pairing a long OrderId with a document's file name, file path and description, all
 * strings that are null until set.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class SavePayLinkOrderDocumentReq : YallaBillRequestBase
    {
        public long OrderId { get; set; }
        public string DocumentFileName { get; set; }
        public string DocumentFilePath { get; set; }
        public string FileDescription { get; set; }
    }
}
