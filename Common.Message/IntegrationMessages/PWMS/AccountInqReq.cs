/*
 * Asks about the wallet account of a mobile number, carrying the channel and its secure hash.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class AccountInqReq
    {
        public int ChannelId { get; set; }
        public string MobileNumber { get; set; }
        public string SecureHash { get; set; }
    }
}
