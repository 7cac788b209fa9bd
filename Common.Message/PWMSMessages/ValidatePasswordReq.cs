/*
 * Password check for a decimal merchant id, sent with local date time text and a secure hash.
 */
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.PWMSMessages
{
    public class ValidatePasswordReq : CubeRequestBase
    {
        public string DateTimeLocalTrxn { get; set; }
        public decimal MerchantId { get; set; }
        public string Password { get; set; }
        public string SecureHash { get; set; }
    }
}
