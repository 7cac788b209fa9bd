/*
 * The fields of an SMS send request: account id, password, receiving number, secure hash, sender
 * name and message text.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions.SMS
{
    public class VodafoneSmsReq
    {
        public string AccountId { get; set; }
        public string Password { get; set; }
        public string ReceiverMSISDN { get; set; }
        public string SecureHash { get; set; }
        public string SenderName { get; set; }
        public string SMSText { get; set; }
    }
}
