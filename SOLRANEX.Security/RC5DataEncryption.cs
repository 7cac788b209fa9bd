using System;
using System.Collections.Generic;

namespace SOLRANEX.Security
{
    public static class RC5DataEncryption
    {
        public static string DecryptData(object fieldNewValue)
        {
            throw new NotImplementedException(); // GAP
        }

        public static string EncryptData(string AdditionalExternalResponse)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
