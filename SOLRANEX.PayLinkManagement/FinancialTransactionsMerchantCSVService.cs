/*
 * Exports the request merchant's transactions that match the request's filter as a CSV file. The
 * search is scoped by the operation's bank and the merchant's reference id, and the file name
 * carries the merchant id and the local time.
 */
using System;
using Common.Message.FinancialTransactions.Merchant;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The request merchant's transactions of the filter as CSV
    /// </summary>
    public class FinancialTransactionsMerchantCSVService : MerchantAppOperationBase<CSVFileReq, CSVFileRes>
    {
        protected override void ExecuteInternal(CSVFileReq requestParameter, CSVFileRes responseParameter)
        {
            // The search result goes straight to Csv, so an empty match yields whatever Csv makes
            // of an empty list rather than an error.
            responseParameter.FileContent = MerchantAppTransactions.Csv(MerchantAppTransactions.Search(requestParameter, bankId, requestMerchant.MerchantRefId));
            // The "0" format drops any decimal part of the merchant id, so merchant 1234 gets a
            // name like "1234_" followed by a fourteen-digit local timestamp and ".csv".
            responseParameter.FileName = requestMerchant.MerchantId.ToString("0") + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
            responseParameter.Success = true;
        }
    }
}
