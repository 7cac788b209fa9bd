/*
 * Holds processing codes in two separate forms: small integers (PC0 to PC15, with 10 to 12 absent)
 * and six-digit strings such as PC200000. The integer PC2 = 2 is not a numeric form of any string
 * code.
 */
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
        /// <summary>
        /// The string codes are six characters with leading zeros kept. PC020000 is "020000", which
        /// parsing as an int would turn into 20000.
        /// </summary>
        public const string PC000000 = "000000";
        public const string PC002000 = "002000";
        public const string PC020000 = "020000";
        public const string PC170000 = "170000";
        public const string PC200000 = "200000";
        public const string PC200100 = "200100";
        /// <summary>
        /// Same text as MiGSConstants.saleCapture; PC200000 and PC020000 likewise equal MiGS
        /// refundPC and voidPC.
        /// </summary>
        public const string PC200200 = "200200";
        public const string PC200300 = "200300";
        public const string PC220000 = "220000";
        public const string PC280000 = "280000";
        public const string PC310000 = "310000";
        public const string PC340000 = "340000";
        public const string PC510000 = "510000";
        public const string PC700000 = "700000";
        public const string PC920000 = "920000";
        public const string PC960000 = "960000";
        public const string PC970000 = "970000";
        public const string PC990000 = "990000";
    }
}
