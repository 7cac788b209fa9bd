/*
 * Totals the request merchant's transactions that match the filter. One search feeds three
 * results: the totals by type from Totals, the count, and the summed amount, so all three describe
 * the same set.
 */
using System.Linq;
using Common.Message.FinancialTransactions.Merchant;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The totals a type of the request merchant's transactions of the filter
    /// </summary>
    public class FinancialTransactionsMerchantService : MerchantAppOperationBase<CalculateTotalsReq, CalculateTotalsRes>
    {
        protected override void ExecuteInternal(CalculateTotalsReq requestParameter, CalculateTotalsRes responseParameter)
        {
            var transactions = MerchantAppTransactions.Search(requestParameter, bankId, requestMerchant.MerchantRefId);
            responseParameter.Totals = MerchantAppTransactions.Totals(transactions);
            responseParameter.TotalCount = transactions.Count;
            // A transaction without an amount counts as zero. For example, amounts 10, null and 5
            // give a TotalAmount of 15, while TotalCount is still 3.
            responseParameter.TotalAmount = transactions.Sum(t => t.Amount ?? 0);
            responseParameter.Success = true;
        }
    }
}
