/*
 * Chart response for the merchant's transactions: a list of timeline chart series to plot.
 */
using System;
using System.Collections.Generic;
using SOLRANEX.Utilities;

namespace Common.Message.CubeMessages.PayLink
{
    public class BuildTransactionChartRes : PayLinkResponseBase
    {
        public List<TimelineChartModel.ChartSeries> ChartSeries { get; set; }
    }
}
