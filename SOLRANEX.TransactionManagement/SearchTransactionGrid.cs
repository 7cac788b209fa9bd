/*
 * Answers a transaction search for a grid view. It runs the database search, takes the overall
 * count and amount from the first returned row, and adds the report-visible transaction types, the
 * default currency's decimal fraction and the bank name to the response.
 */
using Framework.Core;
using System;
using System.Linq;
using Framework.Definitions;
using Framework.Manager;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;
using Common.Message.TransactionMessages;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Search Transactions in aggregated grid
    /// </summary>
    public class SearchTransactionGrid : SearchTransactionGrid<SearchTransactionReq, SearchTransactionGridRes>
    {
    }
    /// <summary>
    /// Search Transactions in aggregated grid
    /// </summary>
    /// <typeparam name="T">Search Transaction Request</typeparam>
    /// <typeparam name="R">Search Transaction Response</typeparam>
    public class SearchTransactionGrid<T, R> : TransformOperationBase<T, R>
        where T : SearchTransactionReq, new()
        where R : SearchTransactionGridRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Decimal places come from the bank's default currency. A missing BankId becomes 0
            // through GetValueOrDefault, and ParamValue must parse as an integer or
            // Convert.ToInt32 throws.
            int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId.GetValueOrDefault()).ParamValue));
            int count = 0;
            decimal amount = 0;
            responseParameter.TransactionlList = TransactionDBHelper.SearchTransactionsGrid(requestParameter);
            // Every row carries the totals for the whole search, so the first row is enough; an
            // empty result leaves both totals at 0.
            if (responseParameter.TransactionlList.Count > 0)
            {
                count = (responseParameter.TransactionlList.First().TotalCount);
                amount = (responseParameter.TransactionlList.First().TotalAmount);
            }
            responseParameter.TransactionTypes = CacheManager.Instance.TransactionTypesList.Where(x => x.DisplayForReport == true).ToList();
            responseParameter.TotalCount = count;
            responseParameter.TotalAmount = amount;
            responseParameter.DecimalFraction = decimalFraction;
            Common.DbPropertyLayer.Bank bank = null;
            bank = BankDBHelper.GetBank(requestParameter.BankId.GetValueOrDefault());

            // When no bank is found, BankName stays unset and the call still reports success.
            if (bank != null)
            {
                responseParameter.BankName = bank.Name;
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
