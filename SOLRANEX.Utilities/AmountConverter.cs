using System;
using System.Globalization;

namespace SOLRANEX.Utilities
{
    /// <summary>
    /// Amounts are kept in the currency's minor unit (piasters); its decimal fraction says how many digits that is
    /// </summary>
    public static class AmountConverter
    {
        public static long ConvertToPiaster(decimal amount, int decimalFraction)
        {
            return (long)Math.Round(amount * (decimal)Math.Pow(10, decimalFraction), MidpointRounding.AwayFromZero);
        }

        public static string ConvertFromPiaster(decimal? amountInPiasters, int decimalFraction)
        {
            return FormatAmount(amountInPiasters.GetValueOrDefault() / (decimal)Math.Pow(10, decimalFraction), decimalFraction);
        }

        public static string FormatAmount(decimal amount, int precision)
        {
            return amount.ToString("F" + precision, CultureInfo.InvariantCulture);
        }
    }
}
