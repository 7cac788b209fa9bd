using Common.DbPropertyLayer;
using Common.Message.ExchangeRatesMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ExchangeRateDBHelper
    {
        public static ExchangeRate GetExchangeRate(long id)
        {
            return DataAccess.QueryFirst<ExchangeRate>("SELECT * FROM \"ExchangeRate\" WHERE \"Id\" = @id", new { id });
        }

        public static List<ExchangeRate> GetAllExchangeRates()
        {
            return DataAccess.Query<ExchangeRate>("SELECT * FROM \"ExchangeRate\" ORDER BY \"Id\"");
        }

        /// <summary>
        /// Adds the rate, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveExchangeRate(ExchangeRate exchangeRate)
        {
            return exchangeRate.Id = DataAccess.Save(exchangeRate, "Id");
        }

        public static void DeleteExchangeRate(long id)
        {
            DataAccess.Execute("DELETE FROM \"ExchangeRate\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The rates from and to the currencies asked (each may be left out), with the currencies' names;
        /// one page of them, each row carrying the count of all found
        /// </summary>
        public static List<ExchangeRateDetails> SearchExchangeRates(SearchExchangeRateReq request)
        {
            return DataAccess.Query<ExchangeRateDetails>(
                "SELECT r.*, f.\"Name\" AS \"FromCurrency\", t.\"Name\" AS \"ToCurrency\", count(*) OVER ()::int AS \"TotalCount\" FROM \"ExchangeRate\" r " +
                "LEFT JOIN \"Currency\" f ON f.\"Id\" = r.\"FromCurrencyId\" LEFT JOIN \"Currency\" t ON t.\"Id\" = r.\"ToCurrencyId\" " +
                "WHERE (@fromCurrencyId::int IS NULL OR r.\"FromCurrencyId\" = @fromCurrencyId::int) AND (@toCurrencyId::int IS NULL OR r.\"ToCurrencyId\" = @toCurrencyId::int) " +
                "ORDER BY r.\"Id\" OFFSET @start LIMIT @length::int",
                new { fromCurrencyId = request.FromCurrencyId, toCurrencyId = request.ToCurrencyId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
