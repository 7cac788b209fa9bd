/*
 * Searches terminals either for an on-screen grid or for a CSV export, and builds that export's
 * text. Execute runs the query on a background task. For the grid it waits, then marks which rows
 * may be deleted. For export it fetches the full terminal list and calls CallGetAndSaveExportFile,
 * without waiting. GetExportFile turns the fetched Terminals into CSV, with a shorter column set
 * for admin users and a wider one for everyone else.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using SOLRANEX.DBHelper;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

namespace SOLRANEX.TerminalManagement
{
    public class SearchTerminal : SearchTerminal<SearchTerminalReq, SearchTerminalRes>
    {
    }

    public class SearchTerminal<T, R> : TransformOperationBase<T, R> where T : SearchTerminalReq, new() where R : SearchTerminalRes, new()
    {
        public override string ReportFileName => "TerminalReport";

        /// <summary>
        /// Executes the specified request parameter.
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        /// <param name="responseParameter">The response parameter.</param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The search runs on a thread-pool task so that the export path can outlive the
            // request.
            var result = System.Threading.Tasks.Task.Run(() =>
            {
                if (requestParameter.IsForExport)
                {
                    responseParameter.Terminals = TerminalDBHelper.SearchTerminal(requestParameter);
                    if (responseParameter.Terminals != null && responseParameter.Terminals.Count > 0)
                    {
                        var terminal = responseParameter.Terminals.First();
                        responseParameter.TotalCount = terminal.TotalCount;
                    }
                    // In the export path, the file is produced here on the background task.
                    // Because Execute does not wait, the response may return before Terminals,
                    // TotalCount or the file are set.
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                    return;
                }
                responseParameter.TerminalsGrid = TerminalDBHelper.SearchTerminalGrid(requestParameter);
                if (responseParameter.TerminalsGrid != null && responseParameter.TerminalsGrid.Count > 0)
                {
                    for (int i = 0; i < responseParameter.TerminalsGrid.Count; i++)
                    {
                        // Only rows with a PayLink merchant and terminal type id 103 are
                        // restricted. Every other row is always deletable.
                        if (responseParameter.TerminalsGrid[i].MerchantIsPayLink && responseParameter.TerminalsGrid[i].TerminalTypeId == 103)
                        {
                            var countobj = CountDBHelper.GetEntityCount(CountEntities.TerminalAssociatedWithAccount, 0, 0, 0,
                                Convert.ToInt32(responseParameter.TerminalsGrid[i].MerchantRefID), null, null, null,
                                103);
                            // Deletion is allowed only when the merchant has more than one such
                            // type-103 terminal. For example, a count of 2 gives true and a count
                            // of 1 gives false, so the merchant's last one stays.
                            if (countobj != null && countobj.Count > 1)
                            {
                                responseParameter.TerminalsGrid[i].CanBeDeleted = true;
                            }
                            else
                            {
                                responseParameter.TerminalsGrid[i].CanBeDeleted = false;
                            }
                        }
                        else
                        {
                            responseParameter.TerminalsGrid[i].CanBeDeleted = true;
                        }
                    }


                    var terminal = responseParameter.TerminalsGrid.First();
                    responseParameter.TotalCount = terminal.TotalCount;
                }
            });
            // Only the grid path blocks until the task ends. Success is set right away in both
            // paths, and exceptions from an unawaited export task are not seen here.
            if (!requestParameter.IsForExport)
            {
                result.Wait();
            }
            responseParameter.Success = SuccessEnum.Success;
           

        }

        /// <summary>
        /// Gets the export file.
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        /// <param name="responseParameter">The response parameter.</param>
        /// <returns></returns>
        public override System.Text.StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Admin users get six columns. Everyone else gets sixteen, including merchant,
            // location, identifier and deploy-date fields.
            if (profile.UserType == SystemUserType.Admin.ToString())
            {
                var datalist = responseParameter.Terminals.Select(t => new
                {
                    Node = t.NodeId,
                    Terminal_ID = t.TerminalId,
                    Terminal_Type = t.TerminalType,
                    Terminal_Serial = (!string.IsNullOrWhiteSpace(t.SerialNumber) ? t.SerialNumber : ""),
                    Status = ((TerminalStatus)t.Status).ToString(),
                    Terminal_Name = (!string.IsNullOrWhiteSpace(t.Name) ? t.Name : "")
                });

                var csvData = new System.Text.StringBuilder();
                csvData.AppendLine(
                    "Node,Terminal_ID,Terminal_Type,Terminal_Serial,Status,Terminal_Name");

                if (datalist.Any() && datalist.ToList().Count > 0)
                {
                    int i = 0;
                    foreach (var item in datalist)
                    {
                        i++;
                        // Fields are written without quoting or escaping, so a comma inside a
                        // serial or name would shift the columns that follow it.
                        csvData.AppendLine($"{item.Node},{item.Terminal_ID},{item.Terminal_Type},{item.Terminal_Serial},{item.Status},{item.Terminal_Name}");
                    }
                }
                return csvData;
            }
            else
            {
                var datalist = responseParameter.Terminals.Select(t => new
                {
                    Node = t.NodeId,
                    Terminal_ID = t.TerminalId,
                    Terminal_Type = t.TerminalType,
                    Terminal_Serial = (!string.IsNullOrWhiteSpace(t.SerialNumber.UnicodeSpecialCharacters()) ? t.SerialNumber.UnicodeSpecialCharacters() : ""),
                    MerchantId = t.MerchantId,
                    MerchantName = t.MerchantName.UnicodeSpecialCharacters(),
                    Status = ((TerminalStatus)t.Status).ToString(),
                    Updated = t.IsUpdated && (t.TerminalTypeId == 102 || t.TerminalTypeId == 101) ? "1" : (!t.IsUpdated && (t.TerminalTypeId == 102 || t.TerminalTypeId == 101)) ? "0" : string.Empty,
                    Terminal_Name = (!string.IsNullOrWhiteSpace(t.Name.UnicodeSpecialCharacters()) ? t.Name.UnicodeSpecialCharacters() : ""),
                    t.AcquirerTerminalId,
                    t.Lang,
                    t.Lat,
                    t.BranchCode,
                    t.MeezaDigitalID,
                    t.mVisaID,
                    DeployDate = t.DeployDate != null ? "\"" + t.DeployDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"" : string.Empty,
                });

                var csvData = new System.Text.StringBuilder();
                csvData.AppendLine(
                    "Node,Terminal_ID,Terminal_Type,Terminal_Serial,MerchantId,MerchantName,Status,Updated,Terminal_Name,AcquirerTerminalId,Lang,Lat,BranchCode,MeezaDigitalID,mVisaID,DeployDate");

                if (datalist.Any() && datalist.ToList().Count > 0)
                {
                    int i = 0;
                    foreach (var item in datalist)
                    {
                        i++;
                        // A non-empty mVisaID is passed through RC4DataEncryption.DecryptData
                        // before writing. A null or empty value is written as is.
                        csvData.AppendLine($"{item.Node},{item.Terminal_ID},{item.Terminal_Type},{item.Terminal_Serial},{item.MerchantId},{item.MerchantName},{item.Status},{item.Updated},{item.Terminal_Name},{item.AcquirerTerminalId},{item.Lang},{item.Lat},{item.BranchCode},{item.MeezaDigitalID},{(string.IsNullOrEmpty(item.mVisaID) ? item.mVisaID : RC4DataEncryption.DecryptData(item.mVisaID))},{item.DeployDate}");
                    }
                }

                // Every ",=" in the text becomes ",", so a field starting with '=' loses that
                // character. A first field is unaffected, and this step applies only to the
                // non-admin export.
                return csvData.Replace(",=", ",");
            }
        }
    }
}
