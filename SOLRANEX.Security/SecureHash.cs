using System;
using System.Collections.Generic;

namespace SOLRANEX.Security
{
    public static class SecureHash
    {
        public static string GenerateSecureHash(string p0, string secretKey)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
