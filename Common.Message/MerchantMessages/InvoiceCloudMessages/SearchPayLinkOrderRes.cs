/*
 * Response message returning a list of PaymentOrderSearchModel rows with a separately set integer
 * TotalCount.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SearchPayLinkOrderRes : TransformResponseBase
    {
        public List<PaymentOrderSearchModel> PaymentOrderSearchList { get; set; }
        public int TotalCount { get; set; }
    }
}
