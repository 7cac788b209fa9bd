/*
 * Searches the request merchant's transactions with the app's filters through
 * MerchantAppTransactions.Search. The totals are taken from the search, and its list is paged in
 * memory.
 */
using System.Linq;
using Common.Message.CubeMessages.PayLink;
using Common.Message.TransactionMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A page (from 1) of the request merchant's transactions that match the filter (period, type, amounts, response, terminal), newest
    /// first, with the count and amount of all that match
    /// </summary>
    public class FilterTransactionsService : MerchantAppOperationBase<FilterTransactionReq, FilterTransactionRes>
    {
        protected override void ExecuteInternal(FilterTransactionReq requestParameter, FilterTransactionRes responseParameter)
        {
            decimal terminalId;
            // TransactionTerminalId is read as a terminal id; text that is not a number gives no
            // terminal.
            var terminal = decimal.TryParse(requestParameter.TransactionTerminalId, out terminalId) ? TerminalDBHelper.GetTerminalByTerminalId(terminalId) : null;
            // The terminal filter uses the found terminal's NodeId. An empty TransactionTerminalId
            // gives 0, and text that finds no terminal, such as "abc", gives -1.
            var found = MerchantAppTransactions.Search(new SearchTransactionReq
            {
                BankId = bankId,
                MerchantRefID = requestMerchant.MerchantRefId,
                TerminalID = terminal?.NodeId ?? (string.IsNullOrWhiteSpace(requestParameter.TransactionTerminalId) ? 0 : -1),
                startDate = requestParameter.DateFrom,
                endDate = requestParameter.DateTo,
                TransactionTypeId = requestParameter.TransactionTypeId,
                minAmount = requestParameter.MinAmount,
                maxAmount = requestParameter.MaxAmount,
                ResponseCode = requestParameter.ResponseCode
            });
            // The totals come from the whole search result, not from the page taken below.
            responseParameter.TotalCount = found.TotalCount;
            responseParameter.TotalAmount = found.TotalAmount;
            // Page numbers below 1 count as 1. PageSize 20 with PageNumber 3 skips 40 rows and
            // takes the next 20, and a PageSize of 0 or less returns the whole list.
            responseParameter.Transactions = requestParameter.PageSize > 0
                ? found.TransactionlList.Skip((System.Math.Max(requestParameter.PageNumber, 1) - 1) * requestParameter.PageSize).Take(requestParameter.PageSize).ToList()
                : found.TransactionlList;
            responseParameter.Success = true;
        }
    }
}
