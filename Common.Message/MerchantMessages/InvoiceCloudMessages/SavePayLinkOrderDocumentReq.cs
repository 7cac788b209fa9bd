/*
 * Request message attaching a document, by file name, path and description, to an order named by
 * an integer OrderId.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SavePayLinkOrderDocumentReq : TransformRequestBase
    {
        public string DocumentFileName { get; set; }
        public string DocumentFilePath { get; set; }
        public string FileDescription { get; set; }
        public int OrderId { get; set; }
    }
}
