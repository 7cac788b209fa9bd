/*
 * Holds the access_token string returned by a token request.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class GenerateTokenRes
    {
        public string access_token { get; set; }
    }
}
