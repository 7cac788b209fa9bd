using System.Linq;
using Common.Message.DasboardMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace DashboardModule
{
    public class FetchDashboard : FetchDashboard<FetchBankDashboardReq, FetchBankDashboardRes>
    {
    }

    /// <summary>
    /// The bank's dashboard (all banks' where none is given) over a period: its merchants, its terminals (active: a transaction stored
    /// in the period), the period's transactions (approved and declined) and the approved sales' amounts a currency
    /// </summary>
    public class FetchDashboard<T, R> : TransformOperationBase<T, R>
        where T : FetchBankDashboardReq, new()
        where R : FetchBankDashboardRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            DashboardFigures.CheckPeriod(requestParameter.FromDate, requestParameter.ToDate);
            var transactions = DashboardDBHelper.GetTransactions(requestParameter.BankId, null, requestParameter.FromDate, requestParameter.ToDate);
            var terminals = DashboardDBHelper.GetTerminalsCount(requestParameter.BankId, null, requestParameter.FromDate, requestParameter.ToDate);

            responseParameter.MerchantsCount = DashboardDBHelper.GetMerchantsCount(requestParameter.BankId);
            responseParameter.TerminalsCount = terminals.TerminalsCount;
            responseParameter.ActiveTerminalsCount = terminals.ActiveTerminalsCount;
            responseParameter.InactiveTerminalsCount = terminals.TerminalsCount - terminals.ActiveTerminalsCount;
            responseParameter.TransactionsCount = transactions.Sum(t => t.TransactionsCount);
            responseParameter.ApprovedTransactionsCount = transactions.Sum(t => t.ApprovedCount);
            responseParameter.DeclinedTransactionsCount = responseParameter.TransactionsCount - responseParameter.ApprovedTransactionsCount;
            responseParameter.Amounts = DashboardFigures.Amounts(transactions);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
