/*
 * Card data to turn into a payment token: number, holder, expiry, CVV, track 2 data, PIN block and
 * chip data. It also carries a payment method, a message type id, the local transaction time and a
 * secure hash.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Tokenization
{
    public class CreatePaymentTokenReq
    {
        public string CardHolderName { get; set; }
        public string CardNumber { get; set; }
        public string CVV { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string ExpDate { get; set; }
        public string ICCardSystemRelatedData { get; set; }
        public string MessageTypeID { get; set; }
        public int PaymentMethod { get; set; }
        public string PinBlock { get; set; }
        public string SecureHash { get; set; }
        public string Track2Data { get; set; }
    }
}
