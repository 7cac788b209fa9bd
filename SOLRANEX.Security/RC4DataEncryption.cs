using System;
using System.Collections.Generic;

namespace SOLRANEX.Security
{
    public static class RC4DataEncryption
    {
        public static string DecryptData(object secureKeyForUPG)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
