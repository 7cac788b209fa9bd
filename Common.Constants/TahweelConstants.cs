using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class TahweelConstants
    {
    
        public enum IdentificationType
        {
        }
    }
}
