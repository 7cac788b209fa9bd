using System;
using System.Collections.Generic;

namespace SOLRANEX.Utilities
{
    public static class AmountConverter
    {
        public static string ConvertFromPiaster(object merchantNewBalance, int decimalfraction)
        {
            throw new NotImplementedException(); // GAP
        }

        public static long ConvertToPiaster(decimal p0, int decimalfraction)
        {
            throw new NotImplementedException(); // GAP
        }

        public static string FormatAmount(decimal temp, int precision)
        {
            throw new NotImplementedException(); // GAP
        }
    }
}
