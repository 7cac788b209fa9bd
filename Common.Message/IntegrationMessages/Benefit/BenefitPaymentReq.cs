using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Benefit
{
    /// <summary>
    /// A request to Benefit's payment gateway for the merchant (its tranportal id): PaymentInit starts a payment (its amount in the
    /// currency's major unit, the merchant's track id, where the payer returns); Inquiry asks for a payment's result
    /// </summary>
    public class BenefitPaymentReq : ExternalRequestBase
    {
        public string Action { get; set; }
        public string TranportalId { get; set; }
        public string Amount { get; set; }
        public string CurrencyCode { get; set; }
        public string TrackId { get; set; }
        public string PaymentId { get; set; }
        public string ResponseURL { get; set; }
        public string ErrorURL { get; set; }
        public string Udf1 { get; set; }
    }
}
