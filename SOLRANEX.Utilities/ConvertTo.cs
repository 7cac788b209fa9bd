using System;

namespace SOLRANEX.Utilities
{
    public static class ConvertTo
    {
        /// <summary>
        /// The value as a long, 0 where it is none or not a number
        /// </summary>
        public static long SafeLong(object value)
        {
            return long.TryParse(Convert.ToString(value), out long result) ? result : 0;
        }
    }
}
