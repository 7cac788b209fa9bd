/*
 * Per-message settings that EPGCommunicator reads. Customer, UserName and the RC4-decrypted
 * Password go into the request's properties. SSLCertContent is base64 certificate data, opened
 * with SSLCertPassword.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class EPGConfigurations : AdditionalConfigurations
    {
        public string Customer { get; set; }
        public EPGConstants.TrasnactionType EPGTransactionType { get; set; }
        public string Password { get; set; }
        public string SSLCertContent { get; set; }
        public string SSLCertPassword { get; set; }
        public string UserName { get; set; }
    }
}
