using System;
using System.Collections.Generic;

namespace Framework.Manager
{
    public static class UrlShortenerManager
    {
        /// <summary>
        /// The link as it is: no URL-shortening service is configured, and the long link works the same
        /// </summary>
        public static string GetShortUrl(string receiptLongURL)
        {
            return receiptLongURL;
        }
    }
}
