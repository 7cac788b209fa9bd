/*
 * Searches transaction routes with the request's filters and reports the total match count; for
 * export it also builds a CSV of the results. The search runs on a thread-pool task. A normal
 * search waits for that task. An export request lets Execute return while the query and export
 * file finish in the background.
 */
using System.Text;
using Common.Message.TransactionRouteMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.TransactionRouteManagement
{
    using System.Linq;
    using System.Threading.Tasks;

    using Framework.Definitions;

    public class SearchTransactionRoute : SearchTransactionRoute <SearchTransactionRouteReq, SearchTransactionRouteRes>
    {

    }
    public class SearchTransactionRoute<T, R> : TransformOperationBase<T, R>
        where T : SearchTransactionRouteReq, new()
        where R : SearchTransactionRouteRes, new()
    {
        public override string ReportFileName => @"RoutesReport";
        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task task = Task.Run(() => {
                var count = 0;
                // The total is taken from the first row's TotalCount rather than from the number
                // of rows returned; an empty result gives zero.
                responseParameter.Routes = TransactionRouteDBHelper.SearchRoutes(requestParameter);
                if (responseParameter.Routes.Count>0)
                    count = responseParameter.Routes.First().TotalCount;
                responseParameter.TotalCount = count;
                if (requestParameter.IsForExport)
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
            });
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }
            // For an export this runs before the background task has filled Routes or written the
            // file.
            responseParameter.Success = Framework.Definitions.SuccessEnum.SUCCESS;
        }
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Every text column passes through UnicodeSpecialCharacters and is joined with commas,
            // one line per route under a fixed header; with no routes only the header is returned.
            var result = responseParameter.Routes.Select(x=> new {
                Route_ID = x.Id,
                Bank_Code = x.BankCode.UnicodeSpecialCharacters(),
                bank_Name = x.BankName.UnicodeSpecialCharacters(),
                Host_Name = x.HostName.UnicodeSpecialCharacters(),
                Bin = x.Bin.UnicodeSpecialCharacters(),
            });
            StringBuilder csvContents = new StringBuilder();
            csvContents.AppendLine("Route_ID,Bank_Code,bank_Name,Host_Name,Bin");

            if (result.Any() && result.ToList().Count > 0)
            {
                var counter = 0;
                foreach (var report in result)
                {
                    counter++;
                    csvContents.AppendLine($@"{report.Route_ID},{report.Bank_Code},{report.bank_Name},{report.Host_Name},{report.Bin}");
                }
            }
            return csvContents;
        }
    }
}
