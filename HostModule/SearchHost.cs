/*
 * Runs a host search and, for export requests, produces a CSV report. Execute runs the search on a
 * background task. Ordinary searches wait for it, but export searches return at once with Success
 * set, while the task finishes the search and passes the result to the base class's
 * CallGetAndSaveExportFile, which uses GetExportFile and the report settings declared here.
 */
using System.Linq;
using System.Text;
using Common.DbPropertyLayer;
using Common.Message.HostMessages;
using Framework.Core;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;

namespace HostModule
{
    public class SearchHost : SearchHost<SearchHostReq, SearchHostRes>
    {
    }

    public class SearchHost<T, R> : TransformOperationBase<T, R>
        where T : SearchHostReq, new()
        where R : SearchHostRes, new()
    {
        public override string ReportFileName => "HostReport";

        public override bool IsApplyUnicode => false;

        protected override void Execute(T requestParameter, R responseParameter)
        {

            System.Threading.Tasks.Task task = System.Threading.Tasks.Task.Run(() =>
            {
                int finalCount = 0;


                responseParameter.Hosts = HostsDBHelper.SearchHosts(requestParameter);
                if (responseParameter.Hosts.Count > 0)
                {
                    // Each returned row carries the overall TotalCount, so the first row supplies
                    // it. A page of 10 rows with TotalCount 57 reports 57, and no rows reports 0.
                    finalCount = responseParameter.Hosts.First().TotalCount;
                }

                responseParameter.TotalCount = finalCount;
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            // Export requests are not awaited, so the response is returned before Hosts and
            // TotalCount are filled in.
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }

            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;

        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {

            // Projects each host onto the nine CSV columns in header order; gateways are labelled
            // "Getway" and all others "Host".
            var searchResults = responseParameter.Hosts.Select(h => new
            {
                Ref_ID = h.HostRefId,
                Host_ID = h.HostId,
                Host_Name = h.HostName,
                Server_IP1 = h.ServerIp1,
                Server_Port1 = h.ServerPort1,
                Server_IP2 = h.ServerIp2,
                Server_Port2 = h.ServerPort2,
                SSL = h.IsSslEnabled,
                Type = h.IsGateway ? "Getway" : "Host"
            });

            StringBuilder returnString = new StringBuilder();
            returnString.AppendLine("Ref_ID,Host_ID,Host_Name,Server_IP1,Server_Port1,Server_IP2,Server_Port2,SSL,Type");
            // When there are no hosts, the result holds only the header line.
            if (searchResults.Any() && searchResults.ToList().Count > 0)
            {
                int i = 0;
                foreach (var searchResult in searchResults)
                {
                    i = i + 1;
                    returnString.AppendLine(
                        $"{searchResult.Ref_ID},{searchResult.Host_ID},{searchResult.Host_Name},{searchResult.Server_IP1},{searchResult.Server_Port1},{searchResult.Server_IP2},{searchResult.Server_Port2},{searchResult.SSL},{searchResult.Type}");
                }
            }
            return returnString;
        }
    }
}
