/*
 * Returns PaymentOrderSearchModel rows and a TotalCount that is set separately, so it need not
 * match the list's length.
 */
using System.Collections.Generic;
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class SearchPayLinkOrderRes : YallaBillResponseBase
    {
        public List<PaymentOrderSearchModel> PaymentOrderSearchList { get; set; }
        public int TotalCount { get; set; }
    }
}
