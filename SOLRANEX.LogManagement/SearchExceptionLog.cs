/*
 * Searches the exception log. The database returns the matching rows, and the full details of each
 * exception are then read from daily log files on disk. Execute runs the search, the file lookup
 * and the optional export on a background task, and waits for it only when the request is not an
 * export. For each row whose log file exists, the file is parsed as a series of JSON records, and
 * the record with the same Id supplies Message, Source, StackTrace, ExceptionType and
 * InnerException. GetExportFile turns the enriched rows into a four-column CSV.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Message.CommnuicationLogMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using NuGet;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;



namespace SOLRANEX.LogManagement
{
    public class SearchExceptionLog : SearchExceptionLog<SearchExceptionLogReq, SearchExceptionLogRes>
    {
		#region #Constructors

		#endregion
	}

    public class SearchExceptionLog<T, R> : TransformOperationBase<T, R>
        where T : SearchExceptionLogReq, new()
        where R : SearchExceptionLogRes, new()
    {
        #region Properties
        public override string ReportFileName
        {
            get
            {
                return "ExceptionLog";
            }
        }
        #endregion


        #region Methods
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var task = Task.Run(() =>
                        {
                var count = 0;
                responseParameter.Logs = ExceptionLogDBHelper.SearchExceptionLogs(requestParameter);
                if (responseParameter.Logs != null && responseParameter.Logs.Count > 0)
                {
                    // Every row carries the query's overall TotalCount, so the first row's value
                    // is used. No rows leaves the count at 0.
                    count = responseParameter.Logs.First().TotalCount;

                    #region Get Data from Logs
                    // If PathToSaveLogs is blank, the rows are returned with only their database
                    // fields.
                    var rootPath = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PathToSaveLogs);
                    var path = string.Empty;
                    
                    foreach (var item in responseParameter.Logs)
                    {
                        if (!string.IsNullOrWhiteSpace(rootPath))
                        {
                            // The folder is the root plus ExceptionLog plus year, month and day,
                            // with month and day padded to two digits; for example, month 3 and
                            // day 9 become 03 and 09.
                            path = Path.Combine(rootPath, "ExceptionLog", item.DateTime.Year.ToString() + (item.DateTime.Month.ToString().Length > 1 ? item.DateTime.Month.ToString() : "0" + item.DateTime.Month.ToString()) + (item.DateTime.Day.ToString().Length > 1 ? item.DateTime.Day.ToString() : "0" + item.DateTime.Day.ToString()));
                            
                            // In the Development environment the file name also carries the prefix
                            // from GeneralUtilities.GetLogsFilePrefix. For example, FileIndex 2
                            // gives 2_<prefix>_ExceptionLog.txt there and 2_ExceptionLog.txt
                            // elsewhere.
                            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Development.ToString())
                            {
                                path = Path.Combine(path, item.FileIndex.ToString() + "_" + GeneralUtilities.GetLogsFilePrefix() + "_ExceptionLog.txt");
                            }
                            else
                            {
                                path = Path.Combine(path, item.FileIndex.ToString() + "_ExceptionLog.txt");
                            }
                            
                            if (File.Exists(path))
                            {
                                string text = string.Empty;
                                var fileOpenedBefore = false;
                                var fileOpenRetryCounter = 0;
                                
                                // The read is tried up to three times, sleeping 500 ms after each
                                // failure. FileShare.ReadWrite lets the file be read while another
                                // handle still has it open for writing. If all three attempts
                                // fail, text stays empty.
                                while (!fileOpenedBefore && fileOpenRetryCounter < 3)
                                {
                                    try
                                    {
                                        fileOpenRetryCounter++;
                                        using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                        {
                                            
                                            text = fs.ReadToEnd();
                                            fs.Close();


                                        }
                                        fileOpenedBefore = true;
                                    }
                                    catch (Exception)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                        fileOpenedBefore = false;
                                    }
                                }

                                try
                                {
                                    // Wrapping the text in brackets parses it as one JSON array,
                                    // so the file is read as a comma-separated series of records.
                                    // Empty text gives an empty list and no match.
                                    var list = JsonConvert.DeserializeObject<List<ExceptionLogOuterFileData>>("[" + text + "]") ?? new List<ExceptionLogOuterFileData>();
                                    // List.Remove drops only the first null entry, before the
                                    // lookup by Id.
                                    list.Remove(null);
                                    // A row with no matching record keeps its database values.
                                    var logIdIndex = list.IndexOf(list.Find(p => p.Id == item.Id));
                                    if (logIdIndex >= 0)
                                    {

                                        item.Message = list[logIdIndex].Message;
                                        item.Source = list[logIdIndex].Source;
                                        item.StackTrace = list[logIdIndex].StackTrace;
                                        item.ExceptionType = list[logIdIndex].ExceptionType;
                                        item.InnerException = list[logIdIndex].InnerException;
                                        
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A parse failure is logged, the row keeps its database values
                                    // and the loop moves on to the next row.
                                    LogManager.LogException(ex);
                                }
                            }
                        }
                    }
                    #endregion

                }
                
                responseParameter.TotalCount = count;

                // The export runs only after every row has been enriched, so the CSV includes the
                // details read from the files.
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
                return;

            });
            // For an export the method returns without waiting, so Success is set while the task
            // may still be reading files and writing the export.
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }
                responseParameter.Success = SuccessEnum.Successful;
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var sb = new StringBuilder();

            // A non-export request gets an empty builder, without even the header.
            if (requestParameter.IsForExport)
            {
                sb.AppendLine("Ticket_No,Source,Message,Stack_Trace");
                if (responseParameter.Logs != null && responseParameter.Logs.ToList().Count > 0)
                {
                    var i = 0;
                    foreach (var item  in responseParameter.Logs)
                    {
                        i++;
                        // Id is written raw, and blank fields become empty cells. Commas are
                        // stripped from Message before escaping; for example, a,b "c" becomes ab
                        // "c" and then "ab ""c""".
                        sb.AppendLine(string.Format("{0},{1},{2},{3}", item.Id,
                                                    string.IsNullOrWhiteSpace(item.Source) ? string.Empty : EscapeCsv(item.Source),
                                                    string.IsNullOrWhiteSpace(item.Message) ? string.Empty : EscapeCsv(item.Message.Replace(",", "")),
                                                    string.IsNullOrWhiteSpace(item.StackTrace) ? string.Empty : EscapeCsv(item.StackTrace))
                        );
                    }
                }
            }
            return sb;
        }

        /// <summary>
        /// Quotes the value and doubles inner quotes, but only if it contains a comma, quote, CR or
        /// LF. Null becomes an empty string.
        /// </summary>
        private static string EscapeCsv(string value)
        {
            if (value == null) return string.Empty;
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        #endregion
    }
}
