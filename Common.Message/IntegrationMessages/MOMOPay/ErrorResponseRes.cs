/*
 * Holds an error reply as lower-case code and message strings.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class ErrorResponseRes
    {
        public string code { get; set; }
        public string message { get; set; }
    }
}
