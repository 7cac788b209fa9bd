/*
 * Request to confirm a merchant's payment order. It derives from CubeRequestBase rather than the
 * PayLink bases, and carries all six fields, the local date-time included, as strings.
 */
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class ConfirmPaymentOrderReq : CubeRequestBase
    {
        public string BraroNiaTxnSource { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string MerchantId { get; set; }
        public string OrderId { get; set; }
        public string PaymentRefNumber { get; set; }
        public string TerminalId { get; set; }
    }
}
