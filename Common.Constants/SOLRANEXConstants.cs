/*
 * EGPCurrencyCode holds a numeric string, while LYDCurrencyCode holds its own name as its value.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class SOLRANEXConstants
    {
        public const string EGPCurrencyCode = "818";
        public const string LYDCurrencyCode = "LYDCurrencyCode";
    }
}
