/*
 * Looks up how many decimal places a currency uses, reading the cached currency list and
 * initialising the cache if the list is null.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Framework.Manager;
using System;
using System.Linq;

namespace Framework.Core
{
    public class CurrencyManagement
    {
        public static int GetDecimalFraction(int? currencyId)
        {
            if (CacheManager.Instance.CurrencyList == null)
            {
                CacheManager.Instance.Init();
            }
            if (currencyId != null)
            {
                // An unknown id returns 2 rather than throwing, because FirstOrDefault gives null
                // and ?? supplies the default.
                int DecimalFraction = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == currencyId)?.DecimalPlace ?? 2;
                return DecimalFraction;
            }
            else
            {
                // A null id falls back to the EGP currency code, converted to an int.
                var defualtCurrencyID = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode);
                int DecimalFraction = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == defualtCurrencyID)?.DecimalPlace ?? 2;
                return DecimalFraction;
            }
        }
    }
}
