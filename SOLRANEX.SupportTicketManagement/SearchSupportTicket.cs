/*
 * Searches merchant requests, optionally trims them by how long they were or have been open, and
 * either returns the page or writes it out as a CSV export. The search and filtering run in a
 * background task. For normal searches Execute waits for that task. For exports it returns at once
 * with Success set, and the task later calls CallGetAndSaveExportFile, which builds the text
 * through GetExportFile.
 */
using System;
using System.Linq;
using Framework.Core;
using Common.Message.SupportTicketMessages;
using SOLRANEX.DBHelper;
using System.Text;
using Common.DbPropertyLayer;
using static Common.Constants.GlobalConstants;
using Framework.Definitions.Transform;
using System.Threading.Tasks;
using SOLRANEX.Utilities;

namespace SOLRANEX.SupportTicketManagement
{
    public class SearchSupportTicket : SearchSupportTicket<SearchSupportTicketReq, SearchSupportTicketRes>
    {
    }
    public class SearchSupportTicket<T, R> : TransformOperationBase<T, R>
        where T : SearchSupportTicketReq, new()
        where R : SearchSupportTicketRes, new()
    {
        /// <summary>
        /// Name supplied to the base class for the export report.
        /// </summary>
        public override string ReportFileName
        {
            get
            {
                return "SupportTicket";
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task tsk = Task.Run(() =>
            {
                // Stays 0 when the search returns no rows.
                int totalCount = 0;
                responseParameter.MerchantRequestList = MerchantRequestsDBHelper.SearchMerchantRequest(requestParameter);
                if (responseParameter.MerchantRequestList.Count > 0)
                {
                    // Only a positive OpenDurationValue turns on the duration filter.
                    if (requestParameter.OpenDurationValue > 0)
                    {
                        TimeSpan duration;
                        // Type 0 reads the value as days and any other type as hours, e.g. value 3
                        // gives 72 hours with type 0 and 3 hours with type 1.
                        if (requestParameter.OpenDurationType == 0)//days
                        {
                            duration = new TimeSpan(requestParameter.OpenDurationValue, 0, 0, 0);
                        }
                        else
                        {
                            duration = new TimeSpan(requestParameter.OpenDurationValue, 0, 0);
                        }
                        // With IsAll, only closed tickets survive, measured from request time to
                        // close time.
                        if (requestParameter.IsAll)
                        {
                            // A value of exactly 101 keeps tickets whose span is at least the
                            // duration, compared in hours. Any other value keeps spans of at most
                            // the duration, compared in days.
                            if (requestParameter.OpenDurationValue == 101)
                            {
                                responseParameter.MerchantRequestList = responseParameter.MerchantRequestList.Where(x => x.CloseDate.HasValue && (x.CloseDate.Value - x.RequestDateTime.Value).TotalHours >= duration.TotalHours).ToList();
                            }
                            else
                            {
                                responseParameter.MerchantRequestList = responseParameter.MerchantRequestList.Where(x => x.CloseDate.HasValue && (x.CloseDate.Value - x.RequestDateTime.Value).TotalDays <= duration.TotalDays).ToList();
                            }
                        }
                        else
                        {
                            // Without IsAll, open and closed tickets alike are measured from
                            // request time to the local current time.
                            if (requestParameter.OpenDurationValue == 101)
                            {
                                responseParameter.MerchantRequestList = responseParameter.MerchantRequestList.Where(x => (DateTime.Now - x.RequestDateTime.Value).TotalHours >= duration.TotalHours).ToList();
                            }
                            else
                            {
                                responseParameter.MerchantRequestList = responseParameter.MerchantRequestList.Where(x => (DateTime.Now - x.RequestDateTime.Value).TotalDays <= duration.TotalDays).ToList();
                            }
                        }
                    }
                    // The total comes from the first remaining row's TotalCount field rather than
                    // the list length, and falls to 0 when filtering empties the list.
                    totalCount = responseParameter != null && responseParameter.MerchantRequestList != null && responseParameter.MerchantRequestList.Count > 0 ? responseParameter.MerchantRequestList.First().TotalCount : 0;
                }
                responseParameter.TotalCount = totalCount;
                if (requestParameter.IsForExport)
                {
                    // Runs inside the task, so the export is built from the filtered list after
                    // the total is set.
                    this.CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            // For exports no wait happens, so the response returns while the search may still be
            // running.
            if (!requestParameter.IsForExport)
            {
                //Wait before returning the response.
                tsk.Wait();
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Yes;
        }
        /// <summary>
        /// Returns the report content as stringbuilder
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        /// <returns></returns>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Each row is projected into the nine export columns. The request date is wrapped in
            // double quotes because its long format contains commas that would otherwise split the
            // CSV field, and a missing date gives an empty cell.
            var ReportList = responseParameter.MerchantRequestList.
              Select
           (t => new
           {
               Request_Date = !string.IsNullOrEmpty(t.RequestDateTime.ToString()) ? "\"" + t.RequestDateTime.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"" : string.Empty,
               Ticket_ID = t.Id,
               Severity = t.SeverityTypeName.UnicodeSpecialCharacters(),
               Terminal = t.TerminalId,
               Merchant = t.MerchantName.UnicodeSpecialCharacters(),
               Request = t.RequestTypeName.UnicodeSpecialCharacters(),
               Closed = t.IsHandled,
               Close_Date = t.CloseDate,
               Creator = t.CreatorName.UnicodeSpecialCharacters(),
           }
               );
            StringBuilder sbreportList = new StringBuilder();
            // The header names the nine columns in the same order as the format string below.
            sbreportList.AppendLine("Request_Date,Ticket_ID,Severity,Terminal,Merchant,Request,Closed,Close_Date,Creator");
            if (ReportList.Any() && ReportList.ToList().Count > 0)
            {
                var ReportCount = 0;
                foreach (var item in ReportList)
                {
                    ReportCount += 1;
                    sbreportList.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
                        item.Request_Date,
                        item.Ticket_ID,
                        item.Severity,
                        item.Terminal,
                        item.Merchant,
                        item.Request,
                        item.Closed,
                        item.Close_Date,
                        item.Creator
                        ));
                }
            }
            // With no rows the result holds only the header line.
            return sbreportList;
        }
    }
}
