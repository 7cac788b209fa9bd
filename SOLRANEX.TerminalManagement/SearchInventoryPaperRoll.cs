/*
 * Searches paper-roll inventory with the request's criteria on a background task, fills the result
 * list and a total count, and can produce a CSV export. Non-export calls wait for the task. Export
 * calls return success at once while the task goes on to call the base class's
 * CallGetAndSaveExportFile.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.TerminalManagement
{
    public class SearchInventoryPaperRoll : SearchInventoryPaperRoll<SearchInventoryPaperRollReq, SearchInventoryPaperRollRes>
    {
    }
    public class SearchInventoryPaperRoll<T, R> : TransformOperationBase<T, R>
       where T : SearchInventoryPaperRollReq, new()
       where R : SearchInventoryPaperRollRes, new()
    {
        /// <summary>
        /// Fixed report name exposed to the base class.
        /// </summary>
        public override string ReportFileName
        {
            get
            {
                return "InventoryPaperRollReport";
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            var task = Task.Run(() =>
            {
                int totalCount = 0;
                responseParameter.InventoryPaperRolls = InventoryItems_PaperRollDBHelper.SearchInventoryPaperRoll(requestParameter);
                if (responseParameter.InventoryPaperRolls.Count > 0)
                {
                    // The total is read from the first row's TotalCount; an empty result leaves it
                    // at 0.
                    totalCount = responseParameter.InventoryPaperRolls.First().TotalCount;
                }
                responseParameter.TotalCount = totalCount;
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            // For exports the task is not awaited, so Success is set before the search or file
            // step finishes, and an exception in the task does not reach this method.
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }

        /// <summary>
        /// Builds CSV text from the search results stored in the response, so the search must have
        /// filled InventoryPaperRolls first.
        /// </summary>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var rows = responseParameter.InventoryPaperRolls.Select(i => new { Id = i.Id, Location = i.Location, Bank = i.BankId, Qty = i.Qty });
            var sb = new StringBuilder();
            // The header is always written, so an empty result still gives a one-line CSV.
            sb.AppendLine("Id,Location,Bank,Qty");
            if (rows.Any() && rows.ToList().Count > 0)
            {
                var rowNumber = 0;
                foreach (var aws in rows)
                {
                    rowNumber++;
                    // Fields are written as they are, comma-separated, in the order Id, Location,
                    // BankId, Qty.
                    sb.AppendLine($"{aws.Id},{aws.Location},{aws.Bank},{aws.Qty}");
                }
            }

            return sb;
        }
    }
}
