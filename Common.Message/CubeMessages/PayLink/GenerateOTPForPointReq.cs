using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the OTP that confirms paying the amount (smallest unit) with a card's points, sent to the card holder's mobile
    /// </summary>
    public class GenerateOTPForPointReq : PayLinkRequestBase
    {
        public string AmountTrxn { get; set; }
        public string MobileNumber { get; set; }
        public string PAN { get; set; }
    }
}
