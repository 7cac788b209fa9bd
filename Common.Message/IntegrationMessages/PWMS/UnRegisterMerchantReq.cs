/*
 * Removes a merchant's registration and gives a reason. TID is a long here, though
 * ConfirmRefundTransferReq carries it as text.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class UnRegisterMerchantReq
    {
        public int ChannelId { get; set; }
        public string MID { get; set; }
        public string Reason { get; set; }
        public string SecureHash { get; set; }
        public long TID { get; set; }
    }
}
