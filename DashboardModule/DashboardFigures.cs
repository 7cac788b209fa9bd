using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.DasboardMessages;
using Framework.Core;
using SOLRANEX.Utilities;

namespace DashboardModule
{
    /// <summary>
    /// What the dashboard operations share: the period's check and the approved sales' amounts a currency
    /// </summary>
    internal static class DashboardFigures
    {
        /// <summary>
        /// A period that ends before it starts is refused
        /// </summary>
        public static void CheckPeriod(DateTime? fromDate, DateTime? toDate)
        {
            if (fromDate.HasValue && toDate.HasValue && fromDate.Value > toDate.Value)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
        }

        /// <summary>
        /// The approved sales of each currency, their amount in the currency's major unit (its decimal places)
        /// </summary>
        public static List<DashboardAmount> Amounts(List<DashboardTransactions> transactions)
        {
            return transactions.Where(t => t.SalesCount > 0).Select(t => new DashboardAmount
            {
                CurrencyId = t.CurrencyId,
                Count = t.SalesCount,
                Amount = AmountConverter.ConvertFromPiaster(t.SalesAmount, CurrencyManagement.GetDecimalFraction(t.CurrencyId))
            }).ToList();
        }
    }
}
