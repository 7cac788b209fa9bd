using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.CyberSource
{
    /// <summary>
    /// A payment (POST /pts/v2/payments), or a reversal, void, refund or capture of one (POST /pts/v2/payments/{id}/…)
    /// </summary>
    public class ProcessPaymentReq : CyberSourceReq
    {
        public ProcessingInformation processingInformation { get; set; }
        public PaymentInformation paymentInformation { get; set; }
        public OrderInformation orderInformation { get; set; }
        public PointOfSaleInformation pointOfSaleInformation { get; set; }
    }
}
