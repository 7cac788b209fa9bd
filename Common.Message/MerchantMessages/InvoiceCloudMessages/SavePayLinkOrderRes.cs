/*
 * Response message returning a long OrderId, an OrderUrl string and a nullable MaxNumberOfPayment.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SavePayLinkOrderRes : TransformResponseBase
    {
        public int? MaxNumberOfPayment { get; set; }
        public long OrderId { get; set; }
        public string OrderUrl { get; set; }
    }
}
