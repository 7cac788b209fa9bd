/*
 * An SMS submission's result status and SMS status, both as text.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions.SMS
{
    public class SubmitSMSResponse
    {
        public string ResultStatus { get; set; }
        public string SMSStatus { get; set; }
    }
}
