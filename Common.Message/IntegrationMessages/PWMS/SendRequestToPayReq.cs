/*
 * A request-to-pay sent to a receiver (To, of ReceiverType) for a merchant, carrying the ISO QR
 * payload and the mobile transaction id.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class SendRequestToPayReq
    {
        public int ChannelId { get; set; }
        public string ISOQR { get; set; }
        public string MerchantId { get; set; }
        public long MobileTransactionId { get; set; }
        public string ReceiverType { get; set; }
        public string SecureHash { get; set; }
        public string To { get; set; }
    }
}
