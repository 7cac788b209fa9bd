/*
 * Turns a currency id, given as a string, into a display description taken from the cached
 * currency list. If the list is null, each overload initialises the cache before looking up the
 * entry. One overload picks Arabic or the default description from the current thread culture; the
 * other takes the language as an argument.
 */
using Common.Constants;
using System.Linq;
using System.Threading;
using Framework.Manager;
using Common.DbPropertyLayer;
namespace Framework.Core
{
    public class CurrencyHelper
    {
        public static string GetCurrency(string currencyCode)
        {
            if (CacheManager.Instance.CurrencyList==null)
            {
                CacheManager.Instance.Init();
            }
            // First throws InvalidOperationException if no entry's Id, turned into text, equals
            // currencyCode; for example, Id 5 matches "5" but not "05".
            string description = CacheManager.Instance.CurrencyList.First(s => s.Id.ToString() == currencyCode).Describtion;
            string descriptionAr = CacheManager.Instance.CurrencyList.First(s => s.Id.ToString() == currencyCode).DescriptionAr;

            var data = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName == CUBELang.ar.ToString() ? descriptionAr : description;
            // If the chosen text is null, empty or whitespace, currencyCode itself is returned.
            if (!(data == null || string.IsNullOrWhiteSpace(data.ToString())))
            {
                return data.ToString();
            }
            else
            {
                return currencyCode;
            }
        }

        public static string GetCurrency(string currencyCode, CUBELang RequestLanguage)
        {
            if (CacheManager.Instance.CurrencyList == null)
            {
                CacheManager.Instance.Init();
            }

            string description = CacheManager.Instance.CurrencyList.First(s => s.Id.ToString() == currencyCode).Describtion;
            string descriptionAr = CacheManager.Instance.CurrencyList.First(s => s.Id.ToString() == currencyCode).DescriptionAr;

            var data = RequestLanguage == CUBELang.ar ? descriptionAr : description;
            if (!(data == null || string.IsNullOrWhiteSpace(data.ToString())))
            {
                return data.ToString();
            }
            else
            {
                return currencyCode;
            }

        }
    }
}
