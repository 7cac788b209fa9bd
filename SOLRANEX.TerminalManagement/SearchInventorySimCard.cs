/*
 * Searches inventory SIM cards using the request as the filter, and reports the total match count.
 * When the request asks for an export, it also builds a CSV report through
 * CallGetAndSaveExportFile. The search runs on a thread-pool task. GetExportFile reads the
 * InventorySimCards list that this task fills, so the export must follow the search inside the
 * task.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages.InventorySimCard;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.TerminalManagement
{
    public class SearchInventorySimCard : SearchInventorySimCard<SearchInventorySimCardReq, SearchInventorySimCardRes>
    {

    }
    public class SearchInventorySimCard<T, R> : TransformOperationBase<T, R>
        where T : SearchInventorySimCardReq, new()
        where R : SearchInventorySimCardRes, new()
    {
        public override string ReportFileName => "InventorySimCardReport";
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var task = Task.Run(() =>
            {
                // The total count comes from the first row's TotalCount. An empty result leaves it
                // at 0.
                var TotalRecords = 0;

                responseParameter.InventorySimCards = InventorySIMCardDBHelper.SearchInventorySimCard(requestParameter);

                if (responseParameter.InventorySimCards.Count > 0)
                {
                    TotalRecords = responseParameter.InventorySimCards.First().TotalCount;
                }
                responseParameter.TotalCount = TotalRecords;

                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });

            // For an ordinary search, Execute blocks until the results are in the response. For an
            // export, it returns at once, Success is set immediately, and the search and file save
            // finish in the background.
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }
            responseParameter.Success = SuccessEnum.Success;

        }
        /// <summary>
        /// Projects each card onto the seven report columns, in the same order as the header line.
        /// The values are written through string.Format with their default text forms, so dates
        /// follow the current culture.
        /// </summary>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var list = responseParameter.InventorySimCards.Select(s => new
            {
                Id = s.Id,
                SerialNumber = s.SerialNumber,
                Purchased_Date = s.PurchasedDate,
                Status = s.StatusName,
                Operator = s.Operator,
                Deploy_Date = s.DeployDate,
                Terminal = s.TerminalId
            });

            StringBuilder csv = new StringBuilder();

            // The header is written even when the search found no cards, so an empty export still
            // has one line.
            csv.AppendLine("Id,SerialNumber,Purchased_Date,Status,Operator,Deploy_Date,Terminal");
            if (list != null && list.Any() && list.ToList().Count > 0)
            {
                foreach (var res in list)
                {
                    csv.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6}", res.Id, res.SerialNumber, res.Purchased_Date, res.Status, res.Operator, res.Deploy_Date, res.Terminal));
                }
            }
            return csv;
        }
    }
}
