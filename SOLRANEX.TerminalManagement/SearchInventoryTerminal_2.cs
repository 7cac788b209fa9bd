using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.TerminalManagement
{
    /// <summary>
    /// Searches the inventory terminals page by page, or exports them, as its twins do for SIM cards and paper rolls
    /// </summary>
    public class SearchInventoryTerminal<T, R> : TransformOperationBase<T, R>
       where T : SearchInventoryTerminalReq, new()
       where R : SearchInventoryTerminalRes, new()
    {
        public override string ReportFileName => "InventoryTerminalReport";

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Export requests are not awaited: the search and the file export keep running in the
            // background, and Success is set before either finishes. Other requests wait for the
            // search.
            var task = Task.Run(() =>
            {
                responseParameter.InventoryTerminals = InventoryTerminalDBHelper.SearchInventoryTerminal(requestParameter);
                // The total is read from the first row's TotalCount; an empty page gives 0.
                responseParameter.TotalCount = responseParameter.InventoryTerminals.Count > 0 ? responseParameter.InventoryTerminals.First().TotalCount : 0;
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var csv = new StringBuilder();
            csv.AppendLine("Id,SerialNumber,TerminalType,Status,Bank,Purchased_Date,Deploy_Date");
            foreach (var t in responseParameter.InventoryTerminals)
            {
                // Field order must match the header line above.
                csv.AppendLine($"{t.Id},{t.SerialNumber},{t.TerminalTypeId},{t.StatusId},{t.BankId},{t.PurchasedDate},{t.DeployDate}");
            }
            return csv;
        }
    }
}
