using System;
using Common.Message.FinancialTransactions.Operation;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The user's merchant's transactions (its sub-merchant's where one is named) of the filter as CSV
    /// </summary>
    public class FinancialTransactionsOperationCSVService : FinancialTransactionsOperationBase<CSVFileReq, CSVFileRes>
    {
        protected override void ExecuteInternal(CSVFileReq requestParameter, CSVFileRes responseParameter)
        {
            responseParameter.FileContent = MerchantAppTransactions.Csv(MerchantAppTransactions.Search(requestParameter, bankId, FilterMerchant(requestParameter.FilterMerchantId)));
            responseParameter.FileName = "Transactions_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
            responseParameter.Success = true;
        }
    }
}
