using Common.Message.TransactionMessages;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// The aggregators' withdrawals (the search that the TransactionService runs)
    /// </summary>
    public class SearchWithdrawalHistory : SearchWithdrawalHistory<SearchWithdrawalHistoryReq, SearchWithdrawalHistoryRes>
    {
    }
}
