using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class ProcessingCodeConstants
    {
        public const int PC0 = 0;
        public const int PC1 = 1;
        public const int PC13 = 13;
        public const int PC14 = 14;
        public const int PC15 = 15;
        public const int PC2 = 2;
        public const int PC3 = 3;
        public const int PC4 = 4;
        public const int PC5 = 5;
        public const int PC6 = 6;
        public const int PC7 = 7;
        public const int PC8 = 8;
        public const int PC9 = 9;
    }
}
