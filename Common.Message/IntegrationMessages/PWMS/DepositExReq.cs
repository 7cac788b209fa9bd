/*
 * A deposit from one party to another; Amount is nullable, so a request can arrive without one.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class DepositExReq
    {
        public decimal? Amount { get; set; }
        public int ChannelId { get; set; }
        public string From { get; set; }
        public string SecureHash { get; set; }
        public string To { get; set; }
    }
}
