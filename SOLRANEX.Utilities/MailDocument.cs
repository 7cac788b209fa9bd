using System;
using System.Collections.Generic;

namespace SOLRANEX.Utilities
{
    public class MailDocument
    {
        public System.IO.MemoryStream File { get; set; }
        public string FileName { get; set; }
    }
}
