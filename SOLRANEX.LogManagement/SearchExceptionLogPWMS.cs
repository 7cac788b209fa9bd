/*
 * Fetches exception logs from the PWMS host and can export them as CSV. Execute builds an
 * ExceptionLogExtReq from the request's date range, paging and sort fields and sets the inherited
 * CubePwmsChannelId. It signs the request over the channel id alone with CubePwmsSecretKey and
 * sends it through the PWMSCommunicator singleton. A null reply raises a server-connection
 * SOLRANEXBusinessException and an unsuccessful one raises the host's message; otherwise the total
 * count and logs are copied over. Unlike the local exception-log search, everything runs
 * synchronously, including the export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.CommnuicationLogMessages;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.TahweelMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;



namespace SOLRANEX.LogManagement
{
    public class SearchExceptionLogPWMS : SearchExceptionLogPWMS<SearchExceptionLogReq, SearchExceptionLogRes>
    {
		#region #Constructors

		#endregion
	}

    public class SearchExceptionLogPWMS<T, R> : TransformOperationBase<T, R>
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
            var request = new ExceptionLogExtReq()
            {
                DateFrom = requestParameter.DateFrom,
                DateTo = requestParameter.DateTo,
                ChannelId = CubePwmsChannelId,
                DisplayLength = requestParameter.DisplayLength,
                DisplayStart = requestParameter.DisplayStart,
                SortCol = requestParameter.SortCol,
                SortDir = requestParameter.SortDir,
                CurrentPage = requestParameter.CurrentPage
            };
                
            request.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string> { { SecureHashKeys.ChannelId.ToString(), request.ChannelId.ToString() } }), CubePwmsSecretKey);

            // GetExceptionLogs selects the host action, and the reply's TotalCount and Logs are
            // passed through unchanged.
            var response = PWMSCommunicator.Instance.SendRequest<ExceptionLogExtRes>(request, PWMSCommunicatorActions.GetExceptionLogs);
            if(response == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
            }
            if(!response.Success)
            {
                throw new SOLRANEXBusinessException(response.Message);
            }

            responseParameter.TotalCount = response.TotalCount;
            responseParameter.Logs = response.Logs;

            // The export is built in the same call after Logs is set, so GetExportFile sees the
            // remote rows.
            if (requestParameter.IsForExport)
            {
                CallGetAndSaveExportFile(requestParameter, responseParameter);
            }
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var sb = new StringBuilder();

            // A non-export request gets an empty builder with no header.
            if (requestParameter.IsForExport)
            {
                sb.AppendLine("Ticket_No,Source,Message,Stack_Trace");
                if(responseParameter.Logs != null && responseParameter.Logs.ToList().Count > 0){
                    var i = 0;
                    foreach(var item in responseParameter.Logs){
                        i++;
                        // Blank Source, Message or StackTrace become empty cells, and non-blank
                        // ones are always quoted. Message loses its commas first, and Id is
                        // written as it is.
                        sb.AppendLine(string.Format("{0},{1},{2},{3}",item.Id,
                                                    string.IsNullOrWhiteSpace(item.Source) ? string.Empty : CsvField(item.Source),
                                                    string.IsNullOrWhiteSpace(item.Message) ? string.Empty : CsvField(item.Message.Replace(",","")),
                                                    string.IsNullOrWhiteSpace(item.StackTrace) ? string.Empty : CsvField(item.StackTrace))
                        );
                    }
                }
            }
            return sb;
        }

        /// <summary>
        /// Always wraps the value in quotes and doubles any inner quotes; for example, x"y becomes
        /// "x""y". The value must not be null, which is why callers pass only non-blank strings.
        /// </summary>
        private static string CsvField(string value)
        {
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        #endregion
    }
}
