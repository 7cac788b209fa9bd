/*
 * Holds a sender's card number and name, read from token data.
 */
using System;
using System.Collections.Generic;

namespace SOLRANEX.mVisaManagement
{
    public class P2PTokenData
    {
        public string CardNumber { get; set; }
        public string Name { get; set; }
    }
}
