/*
 * Transform request reporting a payment error: the error text, plus Id and PaymentId strings for
 * the attempt.
 */
using Common.Message.IntegrationMessages.MPGS;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Benefit
{
    public class BenefitErrorReq : TransformRequestBase
    {
        public string Error { get; set; }
        public string Id { get; set; }
        public string PaymentId { get; set; }
    }
}
