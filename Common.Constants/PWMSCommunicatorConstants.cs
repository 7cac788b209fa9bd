/*
 * Holds the PWMS invalid service code key and the currency label EGP, along with an Arabic-script
 * label.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class PWMSCommunicatorConstants
    {
        public const string InvalidServiceCode = "InvalidServiceCode";
        public const string Currency = "EGP";
        public const string CurrencyAr = "ج.م";
    }
}
