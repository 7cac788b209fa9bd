using System;
using System.Globalization;

namespace SOLRANEX.Utilities
{
    /// <summary>
    /// Amounts are kept in the currency's minor unit (piasters); its decimal fraction says how many digits that is
    /// </summary>
    public static class AmountConverter
    {
        public static long ConvertToPiaster(decimal? amount, int decimalFraction)
        {
            return (long)Math.Round(amount.GetValueOrDefault() * (decimal)Math.Pow(10, decimalFraction), MidpointRounding.AwayFromZero);
        }

        public static decimal ConvertFromPiaster(decimal? amountInPiasters, int decimalFraction = 2)
        {
            return amountInPiasters.GetValueOrDefault() / (decimal)Math.Pow(10, decimalFraction);
        }

        /// <summary>
        /// The amount as an outside API takes it: two decimals, invariant
        /// </summary>
        public static string ToString(decimal amount)
        {
            return FormatAmount(amount);
        }

        public static string FormatAmount(decimal amount, int precision = 2)
        {
            return amount.ToString("F" + precision, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// The amount rounded to two decimal places, as the reports show it
        /// </summary>
        public static decimal FormatToDecimalAmount(decimal amount)
        {
            return Math.Round(amount, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The decimal places of a currency's minor unit
        /// </summary>
        public enum Currency
        {
            Dinar = 3
        }
    }
}
