/*
 * Response message that adds no fields of its own to the inherited response base.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SaveBulkOrderUploadFileRes : TransformResponseBase
    {
    }
}
