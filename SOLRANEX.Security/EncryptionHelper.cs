using System;
using System.Collections.Generic;

namespace SOLRANEX.Security
{
    public class EncryptionHelper
    {
        public static EncryptionHelper Instance { get; set; }
        public string DecryptText(string str)
        {
            throw new NotImplementedException(); // GAP
        }

        public string EncryptText(string strData)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
