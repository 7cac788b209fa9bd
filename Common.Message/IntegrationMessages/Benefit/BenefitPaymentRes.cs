using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Benefit
{
    /// <summary>
    /// Benefit's answer: a started payment's id and page, or a payment's result (CAPTURED where it was paid) with its
    /// transaction, reference, authorization code and amount; an error's text
    /// </summary>
    public class BenefitPaymentRes
    {
        public string Result { get; set; }
        public string PaymentId { get; set; }
        public string PaymentPage { get; set; }
        public string TrackId { get; set; }
        public string TranId { get; set; }
        public string Ref { get; set; }
        public string AuthCode { get; set; }
        public string Amount { get; set; }
        public string ErrorText { get; set; }
    }
}
