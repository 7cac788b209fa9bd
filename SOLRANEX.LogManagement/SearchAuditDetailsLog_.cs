/*
 * Searches the detailed audit log and turns the result into a CSV report. Execute runs the
 * database search on a background task, takes the total row count from the first returned row and
 * passes the filled response to the base CallGetAndSaveExportFile. GetExportFile is the override
 * that builds the CSV text. It writes one row per audit entry, plus one extra row for each further
 * changed field found in the entry's serialized old data; those extra rows are blank except for
 * Details. CsvField quotes a cell only when it has to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.ApprovalPipelineMessages;
using Common.Message.AuditLogMessagess;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;



namespace SOLRANEX.LogManagement
{
    public class SearchAuditDetailsLog : SearchAuditDetailsLog<SearchAuditDetailsLogReq, SearchAuditDetailsLogRes>
    {
		#region #Constructors

		#endregion
	}

    public class SearchAuditDetailsLog<T, R> : TransformOperationBase<T, R>
        where T : SearchAuditDetailsLogReq, new()
        where R : SearchAuditDetailsLogRes, new()
    {
        #region Properties
        /// <summary>
        /// Fixed name for the exported report; no code in this class reads it.
        /// </summary>
        public override string ReportFileName
        {
            get
            {
                return "DetailedAuditLogReport";
            }
        }

        
        #endregion


        #region Methods
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The search and the export run on a thread-pool task, so an export request can return
            // without waiting for the file to be built.
            var task = Task.Run(() =>
                    {
            var count = 0;
            responseParameter.AuditDetailsLog = AuditActionLogDBHelper.SearchAuditDetailsLog(requestParameter);
            
            // Every row carries the same overall TotalCount for the query, so the first row's
            // value is used. A null or empty result leaves the count at 0.
            if (responseParameter.AuditDetailsLog != null && responseParameter.AuditDetailsLog.Any())
            {
                count = responseParameter.AuditDetailsLog.First().TotalCount;
            }

            responseParameter.TotalCount = count;
            
            // Called for every request, including plain searches, and only after AuditDetailsLog
            // and TotalCount are set.
            CallGetAndSaveExportFile(requestParameter, responseParameter);

            return;

            });
            // Only non-export requests wait for the task. For an export the method returns at
            // once, and Success below is set while the task may still be running.
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }
                responseParameter.Success = SuccessEnum.Successful;
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Rows are collected first and written to CSV afterwards, because one audit entry can
            // expand into several rows.
            List<AuditDetailsLogReportViewModel> ListOfDict = new List<AuditDetailsLogReportViewModel>();
            AuditDetailsLogReportViewModel dict = null;
            if (responseParameter.AuditDetailsLog != null && responseParameter.AuditDetailsLog.Any())
            {
                foreach (var item in responseParameter.AuditDetailsLog)
                {
                    dict = new AuditDetailsLogReportViewModel();

                    dict.AuditLogId = item.AuditLogId.ToString();
                    dict.ActionDate = item.ActionDate.ToString();
                    dict.Maker = item.UserName;
                    dict.Checker = !string.IsNullOrWhiteSpace(item.CheckerName) ? item.CheckerName : string.Empty;
                    dict.IPAddress = item.IPAddress;
                    // OperationType and ActionType are stored as integers and are written as the
                    // names of the matching PipelineOperations and PipelineActions members.
                    dict.OperationType = ((PipelineOperations)item.OperationType.Value).ToString();
                    dict.ActionType = ((PipelineActions)item.ActionType.Value).ToString();
                    dict.ActionDetails = item.ActionValue;
                    dict.DestinationName = !string.IsNullOrWhiteSpace(item.DestinationName) ? item.DestinationName : string.Empty;
                    // An entry with no serialized old data produces a single row with empty
                    // Details.
                    if (string.IsNullOrWhiteSpace(item.OldDataUpdateSerialized))
                    {
                        dict.Details = string.Empty; 
                        ListOfDict.Add(dict);
                    }
                    else
                    {
                        // OldDataUpdateSerialized holds a JSON array of DataAudit field changes.
                        // The first change goes on the entry's own row.
                        List<DataAudit> auditData = JsonConvert.DeserializeObject<List<DataAudit>>(item.OldDataUpdateSerialized);
                        if (auditData != null && auditData.Any())
                        {
                            var firstAuditData = auditData.First();                        
                            // Add, Copy and InitialAdd actions fill MessageForAdd with the field
                            // name and new value. Every other action fills DefaultMessage with the
                            // name, old value and new value. Each value is first passed through
                            // RemoveHtmlTags.
                            dict.Details = (item.ActionType.Value == (int)AuditActionsType.Add || item.ActionType.Value == (int)AuditActionsType.Copy || item.ActionType.Value == (int)AuditActionsType.InitialAdd) ? string.Format(AuditDetailsConstants.MessageForAdd, firstAuditData.FieldName, firstAuditData.FieldNewValue.RemoveHtmlTags()) : string.Format(AuditDetailsConstants.DefaultMessage, firstAuditData.FieldName, firstAuditData.FieldOldValue.RemoveHtmlTags(), firstAuditData.FieldNewValue.RemoveHtmlTags());
                            ListOfDict.Add(dict);
                            if (auditData.Count > 1)
                            {
                                // Each further change gets its own row with every column empty
                                // except Details, so in the CSV it reads as a continuation of the
                                // row above. For example, three changed fields give three rows for
                                // one entry.
                                foreach (var auditAnotherData in auditData.Skip(1))
                                {
                                    dict = new AuditDetailsLogReportViewModel();
                                    dict.AuditLogId = string.Empty;
                                    dict.ActionDate = string.Empty;
                                    dict.Maker = string.Empty;
                                    dict.Checker = string.Empty;
                                    dict.IPAddress = string.Empty;
                                    dict.OperationType = string.Empty;
                                    dict.ActionType = string.Empty;
                                    dict.ActionDetails= string.Empty;
                                    dict.DestinationName= string.Empty;
                                    var Details = (item.ActionType.Value == (int)AuditActionsType.Add || item.ActionType.Value == (int)AuditActionsType.Copy || item.ActionType.Value == (int)AuditActionsType.InitialAdd) ? string.Format(AuditDetailsConstants.MessageForAdd, auditAnotherData.FieldName, auditAnotherData.FieldNewValue.RemoveHtmlTags()) : string.Format(AuditDetailsConstants.DefaultMessage, auditAnotherData.FieldName, auditAnotherData.FieldOldValue.RemoveHtmlTags(), auditAnotherData.FieldNewValue.RemoveHtmlTags());
                                    dict.Details = Details;
                                    ListOfDict.Add(dict);
                                }
                            }

                        }
                        else
                        {
                            // JSON that yields null or an empty list still emits the entry's row,
                            // with empty Details.
                            dict.Details = string.Empty;
                            ListOfDict.Add(dict);
                        }
                    }
                }
            }

            var sb = new StringBuilder();
            // The header names and their order must match the ten placeholders in the row format
            // below.
            sb.AppendLine("AuditLogId,ActionDate,Maker,Checker,IPAddress,OperationType,ActionType,ActionDetails,DestinationName,Details");
            if (ListOfDict.Any() && ListOfDict.ToList().Count > 0)
            {
                var i = 0;
                foreach (AuditDetailsLogReportViewModel item in ListOfDict)
                {
                    i++;
                    // Each cell goes through CsvField, so a comma, quote or line break inside a
                    // value does not shift the columns.
                    sb.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",CsvField(item.AuditLogId),CsvField(item.ActionDate),CsvField(item.Maker),CsvField(item.Checker),CsvField(item.IPAddress),
                        CsvField(item.OperationType),CsvField(item.ActionType),CsvField(item.ActionDetails),CsvField(item.DestinationName),CsvField(item.Details)
                
                
                    ));
                }
            }
            return sb;
        }

        /// <summary>
        /// Wraps a value in double quotes and doubles any quote inside, but only when it contains a
        /// comma, quote, CR or LF. For example, a,"b" becomes "a,""b""". Null or empty values are
        /// returned unchanged, and string.Format writes a null as an empty cell.
        /// </summary>
        private static string CsvField(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }

        #endregion
    }
}
