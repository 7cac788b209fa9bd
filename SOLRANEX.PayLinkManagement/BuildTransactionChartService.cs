/*
 * Builds two chart series, count and amount, from the request merchant's transactions over a date
 * range. The range comes from the request or ends today. Transactions are grouped by day or by
 * calendar month, and each group's totals are passed to BuildMobileChartData with the range bounds
 * mapped the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Message.CubeMessages.PayLink;
using Common.Message.TransactionMessages;
using Framework.Core;
using SOLRANEX.Utilities;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The request merchant's approved transactions of the period (the last 30 days where none is given) as the mobile charts read them
    /// (TimelineChartModel's BuildMobileChartData): their count and amount a day (yyyyMMdd), or a month (yyyyMM)
    /// </summary>
    public class BuildTransactionChartService : MerchantAppOperationBase<BuildTransactionChartReq, BuildTransactionChartRes>
    {
        protected override void ExecuteInternal(BuildTransactionChartReq requestParameter, BuildTransactionChartRes responseParameter)
        {
            // Date drops the time part, so the range starts and ends on whole days.
            var to = (requestParameter.DateTo ?? DateTime.Today).Date;
            // When DateFrom is absent, from is 30 days before to, so day D back to D minus 30
            // covers 31 days inclusively.
            var from = (requestParameter.DateFrom ?? to.AddDays(-30)).Date;
            // endDate is one tick before the next midnight, so transactions at any time on the
            // last day are included; ResponseCode 0 filters the responses.
            var transactions = MerchantAppTransactions.Search(new SearchTransactionReq
            {
                BankId = bankId,
                MerchantRefID = requestMerchant.MerchantRefId,
                startDate = from,
                endDate = to.AddDays(1).AddTicks(-1),
                ResponseCode = 0
            }).TransactionlList;
            // Monthly mode maps every date to day 1 of its month, so the 17th and the 28th of one
            // month share a group; daily mode keeps the date.
            Func<DateTime, DateTime> period = d => requestParameter.IsMonthly ? new DateTime(d.Year, d.Month, 1) : d.Date;
            // Transactions without a date are dropped because they cannot be placed in any period.
            var groups = transactions.Where(t => t.Date.HasValue).GroupBy(t => period(t.Date.Value)).ToList();

            var count = new TimelineChartModel.ChartSeries { TipTitle = "Count" };
            // The bounds go through the same period mapping as the group keys, so they line up
            // with them; the SortedList orders the keys by date.
            count.BuildMobileChartData(new SortedList<DateTime, long>(groups.ToDictionary(g => g.Key, g => (long)g.Count())), !requestParameter.IsMonthly, period(from), period(to));
            var amount = new TimelineChartModel.ChartSeries { TipTitle = "Amount" };
            // A missing Amount counts as 0 in a group's sum.
            amount.BuildMobileChartData(new SortedList<DateTime, long>(groups.ToDictionary(g => g.Key, g => (long)g.Sum(t => t.Amount ?? 0))), !requestParameter.IsMonthly, period(from), period(to));
            responseParameter.ChartSeries = new List<TimelineChartModel.ChartSeries> { count, amount };
            responseParameter.Success = true;
        }
    }
}
