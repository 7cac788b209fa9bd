using System.Linq;
using Common.Message.FinancialTransactions.Operation;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The totals a type of the user's merchant's transactions (its sub-merchant's where one is named) of the filter
    /// </summary>
    public class FinancialTransactionsOperationService : FinancialTransactionsOperationBase<CalculateTotalsReq, CalculateTotalsRes>
    {
        protected override void ExecuteInternal(CalculateTotalsReq requestParameter, CalculateTotalsRes responseParameter)
        {
            var transactions = MerchantAppTransactions.Search(requestParameter, bankId, FilterMerchant(requestParameter.FilterMerchantId));
            responseParameter.Totals = MerchantAppTransactions.Totals(transactions);
            responseParameter.TotalCount = transactions.Count;
            responseParameter.TotalAmount = transactions.Sum(t => t.Amount ?? 0);
            responseParameter.Success = true;
        }
    }
}
