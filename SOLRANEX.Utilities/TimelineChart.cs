/*
 * Data holders for timeline charts. TimelineChartModel carries chart settings and a list of
 * series. Each ChartSeries turns a date-keyed series either into JavaScript array text of Date.UTC
 * points for a web chart or into a dictionary keyed by formatted date for mobile clients.
 * TimelineChartByDurationType pairs a duration label with such a mobile dictionary for data
 * contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLRANEX.Utilities
{
    [DataContract]
    public class TimelineChartByDurationType
    {
        [DataMember]
        public string DurationType { get; set; }
        [DataMember]
        public Dictionary<string, decimal> ChartDataMobile { get; set; }
    }
    public class TimelineChartModel
    {
        public string yTitle { get; set; }
        public string ChartTitle { get; set; }
        public string FileName { get; set; }
        public object ChartID { get; set; }
        public int SelectedRange { get; set; }
        public bool IsStackedColumn { get; set; }
        public class ChartSeries
        {
            public string TipTitle { get; set; }
            public string ChartType { get; set; }
            public string ChartData { get; set; }
            public SortedList<string, long> ChartDataMobile { get; set; }
            public void BuildChartData(SortedList<DateTime, long> timeLineData)
            {
                ChartData = "[";
                foreach (var item in timeLineData)
                {
                    // Month is reduced by one because JavaScript Date.UTC counts months from zero.
                    // A March entry with value 7 becomes "[Date.UTC(year,2,day),7]".
                    ChartData += "[Date.UTC(" + item.Key.Year + "," + (item.Key.Month - 1)
                        + "," + item.Key.Day + ")," + item.Value + "],";
                }
                
                // Drops the comma after the last point, so an empty list yields "[]".
                ChartData = ChartData.TrimEnd(',');
                ChartData += "]";
            }
            public void BuildChartData(SortedList<DateTime, decimal> timeLineData)
            {
                ChartData = "[";
                foreach (var item in timeLineData)
                {
                    ChartData += "[Date.UTC(" + item.Key.Year + "," + (item.Key.Month - 1)
                        + "," + item.Key.Day + ")," + item.Value + "],";
                }
                
                ChartData = ChartData.TrimEnd(',');
                ChartData += "]";
            }
            public void BuildMobileChartData(SortedList<DateTime, long> timeLineData,
                bool isDay, DateTime? fromDate, DateTime? toDate)
            {
                ChartDataMobile = new SortedList<string, long>();
                // Gap filling runs only when both bounds are given and fromDate is strictly
                // earlier. It adds zero entries to the caller's timeLineData itself.
                if (fromDate.HasValue && toDate.HasValue && (fromDate < toDate))
                {
                    // Day mode steps one day at a time while fromDate <= toDate. Month mode steps
                    // one month at a time while toDate's year*12+month is not below fromDate's.
                    while (isDay ? (fromDate <= toDate) : ((toDate.Value.Year - fromDate.Value.Year) * 12 + toDate.Value.Month - fromDate.Value.Month) >= 0)
                    {
                        if (!timeLineData.ContainsKey(fromDate.Value))
                        {
                            timeLineData.Add(fromDate.Value, 0);
                        }
                        fromDate = isDay ? fromDate.Value.AddDays(1) : fromDate.Value.AddMonths(1);
                    }
                }
                var dateFormat = isDay ? "yyyyMMdd" : "yyyyMM";
                foreach (var item in timeLineData)
                {
                    // Several dates can share one key, such as days of the same month in month
                    // mode. Values are not summed: a zero entry is replaced by the next value, so
                    // 0 then 5 gives 5, but 3 then 5 gives 3.
                    if (ChartDataMobile.ContainsKey(item.Key.ToString(dateFormat)))
                    {
                        if (ChartDataMobile[item.Key.ToString(dateFormat)] == 0)
                        {
                            ChartDataMobile[item.Key.ToString(dateFormat)] = item.Value;
                        }
                    }
                    else
                    {
                        ChartDataMobile.Add(item.Key.ToString(dateFormat), item.Value);
                    }
                    
                }
            }
        }
        /// <summary>
        /// Initialized here so a new model always starts with an empty, non-null series list.
        /// </summary>
        public List<ChartSeries> ChartSeriesList = new List<ChartSeries>();
    }

}
