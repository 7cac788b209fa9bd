/*
 * Response message returning OrderPaymentSearchExRow items from the integration invoice messages
 * namespace, with a separately set integer TotalCount.
 */
using Common.Message.IntegrationMessages.Invoice;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SearchPayLinkOrderPaymentRes : TransformResponseBase
    {
        public List<OrderPaymentSearchExRow> PaymentOrderTransactionSearchList { get; set; }
        public int TotalCount { get; set; }
    }
}
