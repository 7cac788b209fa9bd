/*
 * Builds one merchant's dashboard in fixed steps. The merchant must exist and the period must not
 * end before it starts. Then the period's transaction rows for each currency and the terminal
 * counts are read for that merchant alone and folded into the response. The generic class lets
 * derived request and response types reuse these steps, and the non-generic class fixes them to
 * the standard pair.
 */
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.DasboardMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace DashboardModule
{
    public class FetchMerchantDashboard : FetchMerchantDashboard<FetchMerchantDashboardReq, FetchMerchantDashboardRes>
    {
    }

    /// <summary>
    /// The merchant's dashboard over a period: its terminals (active: a transaction stored in the period), the period's
    /// transactions (approved and declined) and the approved sales' amounts a currency
    /// </summary>
    public class FetchMerchantDashboard<T, R> : TransformOperationBase<T, R>
        where T : FetchMerchantDashboardReq, new()
        where R : FetchMerchantDashboardRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Checked before the period, so an unknown merchant fails with InvalidMerchantRefId
            // even when its dates are also wrong.
            if (MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMerchantRefId);
            }
            DashboardFigures.CheckPeriod(requestParameter.FromDate, requestParameter.ToDate);
            // The bank id is null, so the rows are filtered by merchant only.
            var transactions = DashboardDBHelper.GetTransactions(null, requestParameter.MerchantRefId, requestParameter.FromDate, requestParameter.ToDate);
            var terminals = DashboardDBHelper.GetTerminalsCount(null, requestParameter.MerchantRefId, requestParameter.FromDate, requestParameter.ToDate);

            responseParameter.TerminalsCount = terminals.TerminalsCount;
            responseParameter.ActiveTerminalsCount = terminals.ActiveTerminalsCount;
            // Inactive is derived, not read: for example, 10 terminals with 7 active give 3.
            responseParameter.InactiveTerminalsCount = terminals.TerminalsCount - terminals.ActiveTerminalsCount;
            responseParameter.TransactionsCount = transactions.Sum(t => t.TransactionsCount);
            responseParameter.ApprovedTransactionsCount = transactions.Sum(t => t.ApprovedCount);
            // Declined counts every transaction that was not approved: 50 in all with 45 approved
            // gives 5.
            responseParameter.DeclinedTransactionsCount = responseParameter.TransactionsCount - responseParameter.ApprovedTransactionsCount;
            // Only currencies with approved sales get an amount entry.
            responseParameter.Amounts = DashboardFigures.Amounts(transactions);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
