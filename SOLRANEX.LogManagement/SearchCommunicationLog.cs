/*
 * Searches communication logs and fills in each row's request and response bodies from per-day log
 * files before showing or exporting them. Inside a background task, Execute queries
 * CommunicationLogDBHelper, finds each row's file under the configured log path and reads it with
 * retries. It parses the file as a JSON list, copies the entry whose Id matches onto the row, and
 * then tries to decrypt the row's text fields. GetExportFile writes the rows as a twelve-column
 * comma-separated report, and only when IsForExport is set.
 */
using Common.Message.CommnuicationLogMessages;
using Framework.Core;
using System;
using System.Collections.Generic;
using System.IO;
using Common.DbPropertyLayer;
using System.Text;
using System.Linq;
using SOLRANEX.DBHelper;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.Utilities;
using Newtonsoft.Json;
using SOLRANEX.Security;
using NuGet;
using System.Threading;
using System.Threading.Tasks;

namespace SOLRANEX.LogManagement
{
    /// <summary>
    /// Search Communication Logs
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="R"></typeparam>
    public class SearchCommunicationLog<T, R> : TransformOperationBase<T, R>
        where T : SearchCommunicationLogReq, new()
        where R : SearchCommunicationLogRes, new()
    {
        /// <summary>
        /// Report File Name
        /// </summary>
        public override string ReportFileName { get { return "CommunicationLog"; } }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // All querying, file reading and decryption run on a thread-pool task. For exports
            // Execute does not wait, so the caller gets Success before the rows are filled in.
            var interceptLogTask = Task.Run(() =>
            {
            int totalCount = 0;
            responseParameter.Logs = CommunicationLogDBHelper.SearchCommunicationLogs(requestParameter);

            if (responseParameter.Logs != null && responseParameter.Logs.Count > 0)
            {
                totalCount = responseParameter.Logs.First().TotalCount;

                // When the PathToSaveLogs setting is blank, no file is read, and rows keep only
                // what the database returned before decryption.
                string logFilesPath = SysConfigurationManager.GetConfParameterValue(Common.Constants.ConfParameterConstants.PathToSaveLogs);
                string FPath = string.Empty;
                foreach (SearchCommunicationLog item in responseParameter.Logs)
                {
                        if (!string.IsNullOrWhiteSpace(logFilesPath))
                        {
                            // Builds root/CommunicationLog/<year><MM><dd>, padding month and day
                            // to two digits, so month 3 and day 7 become "0307". InsertionDate
                            // must have a value here, otherwise Nullable.Value throws.
                            FPath = Path.Combine(logFilesPath, "CommunicationLog", string.Concat(item.InsertionDate.Value.Year.ToString(), item.InsertionDate.Value.Month.ToString().Length > 1 ? item.InsertionDate.Value.Month.ToString() : string.Concat("0", item.InsertionDate.Value.Month.ToString()),
                                item.InsertionDate.Value.Day.ToString().Length > 1 ? item.InsertionDate.Value.Day.ToString() : string.Concat("0", item.InsertionDate.Value.Day.ToString())));

                            // In the UAT environment the file name carries
                            // GeneralUtilities.GetLogsFilePrefix() between the index and the
                            // suffix. For FileIndex 5 that gives
                            // "5_<prefix>_CommunicationLog.txt"; elsewhere it is
                            // "5_CommunicationLog.txt".
                            if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == Common.Constants.EnvironmentName.UAT.ToString())
                            {
                                FPath = Path.Combine(FPath, string.Concat(item.FileIndex.ToString(), "_", GeneralUtilities.GetLogsFilePrefix(), "_CommunicationLog.txt"));
                            }
                            else
                            {
                                FPath = Path.Combine(FPath, string.Concat(item.FileIndex.ToString(), "_CommunicationLog.txt"));
                            }
                            if (File.Exists(FPath))
                            {
                                string fileContent = string.Empty;
                                /// can hold to 3 read attempts
                                bool fileIsReaded = false;
                                int attempCount = 0;
                                // Up to three reads are tried, 500 ms apart. If all fail,
                                // fileContent stays empty, parses to an empty list and leaves the
                                // row unchanged.
                                while (fileIsReaded == false && attempCount < 3)
                                {
                                    try
                                    {
                                        attempCount++;

                                        // FileShare.ReadWrite lets the file be opened while
                                        // another stream still holds it open for writing.
                                        using (FileStream fileStream = File.Open(FPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                        {
                                            fileContent = fileStream.ReadToEnd();

                                            fileStream.Close();
                                        }
                                        fileIsReaded = true;
                                    }
                                    catch (Exception)
                                    {
                                        Thread.Sleep(500);

                                        fileIsReaded = false;
                                    }
                                }

                                try
                                {
                                    // The content is wrapped in square brackets so that text made
                                    // of comma-separated JSON objects parses as one list. A null
                                    // result becomes an empty list.
                                    var outerFileDatas = JsonConvert.DeserializeObject<List<CommunicationLogOuterFileData>>("[" + fileContent + "]") ?? new List<CommunicationLogOuterFileData>();
                                    // List.Remove drops only the first null entry.
                                    outerFileDatas.Remove(null);
                                    // The entry is matched to the row by Id. If no entry matches,
                                    // the index is negative and the row is left as it was.
                                    var outerFileDataIndex = outerFileDatas.IndexOf(outerFileDatas.Find(p => p.Id == item.Id));
                                    if (outerFileDataIndex >= 0)
                                    {
                                        item.InternalRequest = outerFileDatas[outerFileDataIndex].InternalReq;
                                        item.InternalResponse = outerFileDatas[outerFileDataIndex].InternalRes;
                                        item.ExternalRequest = outerFileDatas[outerFileDataIndex].ExternalReq;
                                        item.ExternalResponse = outerFileDatas[outerFileDataIndex].ExternalRes;
                                        item.InternalRequestLogDateTime = outerFileDatas[outerFileDataIndex].InternalRequestLogDateTime;
                                        item.InternalResponseLogDateTime = outerFileDatas[outerFileDataIndex].InternalResponseLogDateTime;
                                        item.ExternalRequestLogDateTime = outerFileDatas[outerFileDataIndex].ExternalRequestLogDateTime;
                                        item.ExternalResponseLogDateTime = outerFileDatas[outerFileDataIndex].ExternalResponseLogDateTime;
                                        item.PWMSId = outerFileDatas[outerFileDataIndex].PWMSId;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A parse failure is logged, and the row keeps its database
                                    // values.
                                    LogManager.LogException(ex);
                                }
                            }
                        }

                        // Each non-blank text field is passed through
                        // RC5DataEncryption.DecryptData. If decryption throws, the exception is
                        // swallowed and the field keeps its current text.
                        if (!string.IsNullOrWhiteSpace(item.InternalRequest))
                        {
                            try
                            {
                                item.InternalRequest = RC5DataEncryption.DecryptData(item.InternalRequest);
                            }
                            catch (Exception) { }


                            // Checked after the decryption attempt: an internal request carrying
                            // an EmailAttachment string property is blanked entirely.
                            if (item.InternalRequest.Contains("\"EmailAttachment\":\""))
                            {
                                item.InternalRequest = string.Empty;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.InternalResponse))
                        {
                            try
                            {
                                item.InternalResponse = RC5DataEncryption.DecryptData(item.InternalResponse);
                            }
                            catch (Exception) { }

                        }
                        if (!string.IsNullOrWhiteSpace(item.ExternalRequest))
                        {
                            try
                            {
                                item.ExternalRequest = RC5DataEncryption.DecryptData(item.ExternalRequest);
                            }
                            catch (Exception) { }
                        }
                        if (!string.IsNullOrWhiteSpace(item.ExternalResponse))
                        {
                            try
                            {
                                item.ExternalResponse = RC5DataEncryption.DecryptData(item.ExternalResponse);
                            }
                            catch (Exception) { }

                        }

                        if (!string.IsNullOrWhiteSpace(item.ServiceName))
                        {
                            try
                            {
                                // ServiceName is decrypted the same way, with any failure ignored.
                                item.ServiceName = RC5DataEncryption.DecryptData(item.ServiceName);
                            }
                            catch { }
                        }
                }
            }

            // The total comes from the first row's TotalCount, or 0 when the search returned
            // nothing or null.
            responseParameter.TotalCount = totalCount;


            if (requestParameter.IsForExport)
            {
                // The export runs inside the background task after every row has been filled in,
                // so it sees the decrypted fields.
                CallGetAndSaveExportFile(requestParameter, responseParameter);
            }
            });

            if (!requestParameter.IsForExport)
            {
                // A non-export search waits for the task, so the rows are complete when Execute
                // returns. Exceptions arrive wrapped in an AggregateException.
                interceptLogTask.Wait();
            }

            responseParameter.Success = SuccessEnum.Successful;
        }

        /// <summary>
        /// Get Export File
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        /// <returns></returns>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            StringBuilder exportStringSB = new StringBuilder();

            // Without IsForExport the returned builder is empty, with not even a header.
            if (requestParameter.IsForExport)
            {
                exportStringSB.AppendLine("Insertion_Date,Service_Name,Internal_Request,Internal_Response,External_Request,External_Response,Transaction_Log_ID,Terminal_ID,Merchant_ID,Message_Type,Message_Format,BatchId");
                if (responseParameter.Logs != null && responseParameter.Logs.ToList().Count > 0)
                {
                    var exportCounter = 0;
                    foreach (var item in responseParameter.Logs)
                    {
                        exportCounter++;

                        // Blank body fields become "&". Non-blank ones lose every "/" and "\" and
                        // have commas replaced by "&" so they stay in one column; for example,
                        // {"a":1,"b":2} is written as {"a":1&"b":2}. A blank ServiceName is
                        // written as an empty field instead.
                        exportStringSB.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}",
                            item.InsertionDate,
                            string.IsNullOrWhiteSpace(item.ServiceName) ? string.Empty : item.ServiceName,
                            string.IsNullOrWhiteSpace(item.InternalRequest) ? "&" : item.InternalRequest.Replace("/", "").Replace("\\", "").Replace(",", "&"),
                            string.IsNullOrWhiteSpace(item.InternalResponse) ? "&" : item.InternalResponse.Replace("/", "").Replace("\\", "").Replace(",", "&"),
                            string.IsNullOrWhiteSpace(item.ExternalRequest) ? "&" : item.ExternalRequest.Replace("/", "").Replace("\\", "").Replace(",", "&"),
                            string.IsNullOrWhiteSpace(item.ExternalResponse) ? "&" : item.ExternalResponse.Replace("/", "").Replace("\\", "").Replace(",", "&"),
                            item.TransactionLogId,
                            item.TerminalId,
                            item.MerchantId,
                            item.MessageType,
                            item.MessageFormat,
                            item.BatchId));
                    }
                }
            }
            return exportStringSB;
        }
    }
}
