using Common.Message.CubeMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CubeManagement
{
    public class TransactionFilter : TransactionFilter<TransactionFilterReq, TransactionFilterRes>
    {
    }

    /// <summary>
    /// The terminal's transactions with its merchant: of a batch, between two dates (each where given), one page of them
    /// (10 where no page size is given), the newest first
    /// </summary>
    public class TransactionFilter<T, R> : CubeTerminalOperationBase<T, R>
        where T : TransactionFilterReq, new()
        where R : TransactionFilterRes, new()
    {
        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            int totalCount;
            responseParameter.Transactions = TransactionDBHelper.SearchTerminalTransactions(RequestTerminal.NodeId, RequestMerchant.MerchantRefId, requestParameter.BatchNo,
                requestParameter.DateFrom, requestParameter.DateTo, false, null, requestParameter.PageSize, requestParameter.CurrentPage, out totalCount);
            responseParameter.TotalCount = totalCount;
        }
    }
}
