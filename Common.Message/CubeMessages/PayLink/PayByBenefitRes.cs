using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A started payment: Benefit's page (PaymentPageUrl) and its TrackId, which CheckBenefitTxnStatus takes as ExtraInfo; a finished
    /// one: whether it was paid and the stored transaction
    /// </summary>
    public class PayByBenefitRes : PayLinkResponseBase
    {
        public string PaymentPageUrl { get; set; }
        public string PaymentId { get; set; }
        public string TrackId { get; set; }
        public bool IsPaid { get; set; }
        public string AuthCode { get; set; }
        public string NetworkReference { get; set; }
        public long SystemReference { get; set; }
    }
}
