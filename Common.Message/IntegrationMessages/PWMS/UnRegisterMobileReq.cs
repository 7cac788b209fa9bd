/*
 * Unregisters a mobile number, naming its bank by both CubeBankId and TahweelBankId and giving the
 * Tahweel scheme id.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class UnRegisterMobileReq
    {
        public int ChannelId { get; set; }
        public long CubeBankId { get; set; }
        public string MobileNumber { get; set; }
        public string SecureHash { get; set; }
        public string TahweelBankId { get; set; }
        public string TahweelSchemeID { get; set; }
    }
}
