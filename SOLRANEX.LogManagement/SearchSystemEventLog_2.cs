/*
 * Searches event logs either in day-folder log files or in the database and, when asked, builds a
 * CSV export. For the four file-based event types, Execute gathers every file in the yyyyMMdd
 * folders between the requested from and to days into the files map. It picks the file for the
 * requested page and reads files from there on, keeping the entries of the first file that has any
 * in range. For other types it takes rows from SystemEventLogDBHelper and fills each row's
 * EventData from the matching entry of its day file. Both paths run in one task that ends by
 * calling CallGetAndSaveExportFile, which turns SystemLogs into CSV through GetExportFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Constants;
using Common.Message;
using Common.Message.SystemLogMessages;
using Common.DbPropertyLayer;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using Newtonsoft.Json;
using NuGet;
using SOLRANEX.Utilities;
using SOLRANEX.Security;
using Framework.Manager;

namespace SOLRANEX.LogManagement
{
    /// <summary>
    ///  Operation for searching system events.
    /// </summary>
    public class SearchSystemEventLog<T, R> : TransformOperationBase<T, R>
        where T : SearchSystemLogReq, new()
        where R : SearchSystemLogRes, new()
    {
        /// <summary>
        ///  Gets the report file name.
        /// </summary>
        public override string ReportFileName
        {
            // Base name used for the exported report.
            get { return "SystemLogReport"; }
        }

        //int: represents order of the log file that we need to read(ascending ordered)
        //string: represents full path to the log file
        private Dictionary<int, string> files = new Dictionary<int, string>();

        /// <summary>
        ///  The execute.
        /// </summary>
        /// <param name="requestParameter">
        ///  The request parameter.
        /// </param>
        /// <param name="responseParameter">
        ///  The response parameter.
        /// </param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Start search system log
            var task = Task.Run(() =>
            {
                // Only the database path sets this, from the first row's TotalCount.
                int totalRecordsInFile = 0;

                // Root folder for log files; when blank, the file path returns nothing and the
                // database path skips reading EventData from files.
                var systemEventLogPath = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PathToSaveLogs);


                // These four event types are read only from log files; any other value goes to the
                // database query.
                if(requestParameter.EventType == (int)LogEventType.SystemEvent ||
                    requestParameter.EventType == (int)LogEventType.SecurityEvent ||
                    requestParameter.EventType == (int)LogEventType.Exception ||
                    requestParameter.EventType == (int)LogEventType.ErrorEvent)
                {
                    if (!string.IsNullOrWhiteSpace(systemEventLogPath))
                    {
                        string fileFullPath = string.Empty;

                        // Each file-based event type has its own folder under the root, named
                        // after the enum member with LOG appended.
                        fileFullPath = Path.Combine(systemEventLogPath, ((LogEventType)requestParameter.EventType.Value).ToString() + "LOG");
                        var fileCounter = 0;
                        // DateTimeFrom and DateTimeTo must have values here, as .Value throws on
                        // null.
                        var dateTimeBegin = requestParameter.DateTimeFrom.Value;
                        // Runs at least once, so the from day's folder is scanned even when from
                        // is later than to.
                        do
                        {
                            // Folder name is year, month and day, with month and day padded to two
                            // digits, in yyyyMMdd form.
                            var relativePathOfDirectory = dateTimeBegin.Year.ToString() + (dateTimeBegin.Month < 10 ? "0" : "") + dateTimeBegin.Month.ToString() + (dateTimeBegin.Day < 10 ? "0" : "") + dateTimeBegin.Day.ToString();
                            var fullPathOfDirectory = Path.Combine(fileFullPath, relativePathOfDirectory);
                            if (Directory.Exists(fullPathOfDirectory))
                            {
                                var directoryFiles = Directory.GetFiles(fullPathOfDirectory);
                                if(directoryFiles.Length > 0)
                                {
                                    for (int i = 0; i < directoryFiles.Length; i++)
                                    {
                                        // Keys run 0, 1, 2 and on across all days in day order,
                                        // and within a day in the order Directory.GetFiles returns
                                        // the names.
                                        files.Add(fileCounter++, directoryFiles[i]);
                                    }
                                }
                            }
                            dateTimeBegin = dateTimeBegin.AddDays(1);
                        } while (dateTimeBegin <= requestParameter.DateTimeTo.Value);

                        // On the first page the total starts at zero and grows by 10 for each file
                        // with entries in range; on later pages it is DisplayLength times the file
                        // count, so 10 with 5 files gives 50.
                        responseParameter.TotalCount = requestParameter.DisplayStart == 0 ? 0 : requestParameter.DisplayLength * files.Count;
                        if (files.Count > 0)
                        {
                            // Each file stands for one page: DisplayStart 20 with DisplayLength 10
                            // starts at file index 2.
                            int currentLogFile = requestParameter.DisplayStart / requestParameter.DisplayLength;
                            do
                            {
                                fileFullPath = files[currentLogFile];
                                if (File.Exists(fileFullPath))
                                {
                                    // The list is created here only if it doesn't exist yet, so
                                    // when no listed file exists nothing creates it on this path.
                                    responseParameter.SystemLogs = responseParameter.SystemLogs ?? new List<SearchSystemLog>();

                                    string fileText = string.Empty; var success = false; var attempts = 0;
                                    // Up to three reads, sleeping 500 ms after each failure; if
                                    // all fail, fileText stays empty and parses as an empty array.
                                    while (!success && attempts < 3)
                                    {
                                        try
                                        {
                                            attempts++;
                                            // FileShare.ReadWrite lets the file be read while
                                            // another process still has it open for writing.
                                            using (var streamReader = File.Open(fileFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                            {
                                                fileText = streamReader.ReadToEnd();
                                                streamReader.Close();
                                            }
                                            success = true;
                                        }
                                        catch (Exception exception) { Thread.Sleep(500); success = false; }
                                    }

                                    try
                                    {
                                        // The file holds JSON objects separated by commas with no
                                        // enclosing brackets, so brackets are added to parse it as
                                        // one array.
                                        List<SystemLogOuterFileData> batchOfSystemEvents = JsonConvert.DeserializeObject<List<SystemLogOuterFileData>>("[" + fileText + "]");
                                        if (batchOfSystemEvents == null) { batchOfSystemEvents = new List<SystemLogOuterFileData>(); }
                                        // Keeps entries whose time lies within from and to, both
                                        // ends included.
                                        var filteredSystemEvents =
                                            batchOfSystemEvents.Where(s => s.EventDateTime >= requestParameter.DateTimeFrom && s.EventDateTime <= requestParameter.DateTimeTo);

                                        if (filteredSystemEvents.Count() > 0)
                                        {
                                            // The running total grows only on the first page.
                                            if (requestParameter.DisplayStart == 0) { responseParameter.TotalCount = responseParameter.TotalCount + 10; }
                                            // Only the first file with entries in range fills the
                                            // page; later files can still raise the first-page
                                            // total but add no rows.
                                            if (responseParameter.SystemLogs.Count == 0)
                                            {
                                                // Entries are added newest first, reversing the
                                                // file's order.
                                                foreach (var item in filteredSystemEvents.Reverse())
                                                    responseParameter.SystemLogs.Add(new SearchSystemLog()
                                                    {
                                                        DateTime = item.EventDateTime,
                                                        EventData = item.EventData,
                                                        EventSubType = 0
                                                    });
                                            }
                                        }
                                    }
                                    catch (Exception ex) { LogManager.LogException(ex, 0, null); }
                                }
                                // Goes on to the last file whatever has been filled, so the
                                // first-page total counts every remaining file.
                                currentLogFile++;
                            } while (files.Count > currentLogFile);
                        }
                    }

                }
                else
                {
                    // For other event types rows come from the database, and the first row's
                    // TotalCount is taken as the overall total.
                    responseParameter.SystemLogs = SystemEventLogDBHelper.SearchSystemLogs(requestParameter);
                    if (responseParameter.SystemLogs != null && responseParameter.SystemLogs.Count > 0)
                    {
                        totalRecordsInFile = responseParameter.SystemLogs.First().TotalCount;
                        responseParameter.TotalCount = totalRecordsInFile;

                        if (!string.IsNullOrWhiteSpace(systemEventLogPath))
                        {
                            string fileFullPath = string.Empty;
                            foreach (var item in responseParameter.SystemLogs)
                            {
                                var fileName = ((LogEventType)item.EventType).ToString() + "LOG";
                                // Builds the root, the event type's LOG folder and the event's
                                // yyyyMMdd day folder.
                                fileFullPath = (Path.Combine(systemEventLogPath, fileName, (item.DateTime.Value.Year.ToString() + (item.DateTime.Value.Month.ToString().Length <= 1 ? "0" + item.DateTime.Value.Month.ToString() : item.DateTime.Value.Month.ToString()) + (item.DateTime.Value.Day.ToString().Length <= 1 ? "0" + item.DateTime.Value.Day.ToString() : item.DateTime.Value.Day.ToString()))));
                                // File name is the row's FileIndex, an underscore and the folder
                                // name plus .txt, so FileIndex 3 gives 3_ followed by the type
                                // name, LOG and .txt.
                                fileFullPath = Path.Combine(fileFullPath, (item.FileIndex.ToString() + "_" + fileName + ".txt"));
                                // EventData is read from file only for rows whose type is none of
                                // the four file-based types and whose file exists; other rows keep
                                // the EventData from the database.
                                if (item.EventType != (int)LogEventType.SystemEvent
                                   && item.EventType != (int)LogEventType.SecurityEvent
                                   && item.EventType != (int)LogEventType.Exception
                                   && item.EventType != (int)LogEventType.ErrorEvent
                                   && File.Exists(fileFullPath))
                                {
                                    string fileText = string.Empty; var success = false; var attempts = 0;
                                    while (!success && attempts < 3)
                                    {
                                        try
                                        {
                                            attempts++;
                                            using (var streamReader = File.Open(fileFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                            {
                                                fileText = streamReader.ReadToEnd();
                                                streamReader.Close();
                                            }
                                            success = true;
                                        }
                                        catch (Exception exception) { Thread.Sleep(500); success = false; }
                                    }

                                    try
                                    {
                                        List<SystemLogOuterFileData> batchOfSystemEvents = JsonConvert.DeserializeObject<List<SystemLogOuterFileData>>("[" + fileText + "]");
                                        if (batchOfSystemEvents == null) { batchOfSystemEvents = new List<SystemLogOuterFileData>(); }
                                        // Removes only the first null entry, if there is one.
                                        batchOfSystemEvents.Remove(null);
                                        // Finds the file entry with the row's ID; with no match
                                        // the index is -1 and EventData stays as read from the
                                        // database.
                                        int indexOfEvent = batchOfSystemEvents.IndexOf(batchOfSystemEvents.Find(p => p.ID == item.ID));
                                        if (indexOfEvent >= 0)
                                        {
                                            // The entry's EventData is decrypted with
                                            // RC5DataEncryption before it goes into the response.
                                            item.EventData = RC5DataEncryption.DecryptData(batchOfSystemEvents[indexOfEvent].EventData);
                                        }
                                    }
                                    catch (Exception ex) { LogManager.LogException(ex, 0, null); }
                                }
                            }
                        }
                    }
                }
                // Runs inside the task, so the export sees the finished SystemLogs.
                this.CallGetAndSaveExportFile(requestParameter, responseParameter);
            });

            // if request is not for export, then wait for task to finish
            if (!requestParameter.IsForExport)
            {
                // Export requests return at once while the task keeps running; Success is set
                // either way, for exports before the search has ended.
                task.Wait();
            }

            // mark operation as success
            responseParameter.Success = SuccessEnum.Success;
        }

        /// <summary>
        ///  The get export file.
        /// </summary>
        /// <param name="requestParameter">
        ///  The request parameter.
        /// </param>
        /// <param name="responseParameter">
        ///  The response parameter.
        /// </param>
        /// <returns>
        ///  The <see cref="StringBuilder" />.
        /// </returns>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // get records list
            var records = responseParameter.SystemLogs.Select(s => new
            {
                s.ID,
                s.DateTime,
                s.EventType,
                s.ParentEventLogId,
                EventData = GlobalExtensions.UnicodeSpecialCharacters(s.EventData)
            });

            // create CSV file
            var result = new System.Text.StringBuilder();
            // Header columns follow the order of the fields written for each row below.
            result.AppendLine("ID,DateTime,EventType,ParentEventLogId,EventData");
            // records is a lazy projection, so Any, ToList and the foreach each run the Select
            // over SystemLogs again.
            if (records.Any())
            {
                if (records.ToList().Count > 0)
                {
                    foreach (var item in records)
                    {
                        // EventType is written as its number, and fields are joined by commas
                        // without quoting.
                        result.AppendLine(string.Format("{0},{1},{2},{3},{4}", item.ID, item.DateTime, (int)item.EventType, item.ParentEventLogId, item.EventData));
                    }
                }
            }
            return result;
        }
    }
}
