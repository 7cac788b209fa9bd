/*
 * Checks a card number with the Luhn checksum, rejecting empty input and any character that is not
 * a digit.
 */
namespace SOLRANEX.Utilities
{
    public static class CardValidation
    {
        /// <summary>
        /// Whether the card number is all digits and passes the Luhn check
        /// </summary>
        public static bool checkLuhn(string cardNumber)
        {
            if (string.IsNullOrEmpty(cardNumber))
            {
                return false;
            }
            var sum = 0;
            var doubled = false;
            // From the rightmost digit, every second digit is doubled, and 9 is taken off when the
            // result is over 9. e.g. 79927398713 sums to 70, which divides by 10, so it passes.
            for (var i = cardNumber.Length - 1; i >= 0; i--)
            {
                var digit = cardNumber[i] - '0';
                // Spaces or dashes fail here, so the number must be bare digits.
                if (digit < 0 || digit > 9)
                {
                    return false;
                }
                if (doubled)
                {
                    digit *= 2;
                    if (digit > 9)
                    {
                        digit -= 9;
                    }
                }
                sum += digit;
                doubled = !doubled;
            }
            return sum % 10 == 0;
        }
    }
}
