using System.Linq;
using Common.Message.DasboardMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace DashboardModule
{
    public class FetchInactiveTerminal : FetchInactiveTerminal<FetchInactiveTerminalTableReq, FetchInactiveTerminalTableRes>
    {
    }

    /// <summary>
    /// The terminals of the bank and merchant (each may be left out) that stored no transaction in the period, with the date of
    /// their last one; one page of them with the count of all found
    /// </summary>
    public class FetchInactiveTerminal<T, R> : TransformOperationBase<T, R>
        where T : FetchInactiveTerminalTableReq, new()
        where R : FetchInactiveTerminalTableRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            DashboardFigures.CheckPeriod(requestParameter.FromDate, requestParameter.ToDate);
            responseParameter.Terminals = DashboardDBHelper.GetTerminals(requestParameter.BankId, requestParameter.MerchantRefId, requestParameter.FromDate, requestParameter.ToDate,
                false, requestParameter.DisplayStart, requestParameter.DisplayLength);
            responseParameter.TotalCount = responseParameter.Terminals.Count > 0 ? responseParameter.Terminals.First().TotalCount : 0;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
