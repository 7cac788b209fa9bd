using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.FinancialTransactions;
using Common.Message.TransactionMessages;
using Framework.Definitions;
using SOLRANEX.TransactionManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The transactions that the merchant app reads, found by the transaction search (SearchTransaction), newest first, with their
    /// totals a type and their CSV
    /// </summary>
    public static class MerchantAppTransactions
    {
        public static SearchTransactionRes Search(SearchTransactionReq filter)
        {
            // A failed search throws its first error, or InvalidRequest when it reports none.
            var found = new SearchTransaction { AllowAnonymous = true }.ExecuteOperation(filter);
            if (found.Success != SuccessEnum.Success)
            {
                throw new SOLRANEXBusinessException(found.Errors?.FirstOrDefault() ?? Common.Constants.MwServerConstants.InvalidRequest);
            }
            return found;
        }

        /// <summary>
        /// The search of a financial transactions filter, of the bank's merchant (all the bank's where none is named)
        /// </summary>
        public static List<SearchTransactionResult> Search(FinancialTransactionsFilter filter, long? bankId, int merchantRefId)
        {
            // Only these filter fields reach the search. The bank, merchant and dates bound it.
            return Search(new SearchTransactionReq
            {
                BankId = bankId,
                MerchantRefID = merchantRefId,
                startDate = filter.DateFrom,
                endDate = filter.DateTo,
                TransactionTypeId = filter.TransactionTypeId,
                ResponseCode = filter.ResponseCode
            }).TransactionlList;
        }

        public static List<FinancialTransactionsTotal> Totals(List<SearchTransactionResult> transactions)
        {
            // There is one total per transaction type, in ascending type id, named after the
            // group's first row. A null amount counts as 0: amounts 100 and null give Count 2,
            // Amount 100.
            return transactions.GroupBy(t => t.TxnTypeId).OrderBy(g => g.Key).Select(g => new FinancialTransactionsTotal
            {
                TransactionTypeId = g.Key,
                TransactionTypeName = g.First().TransactionTypeName,
                Count = g.Count(),
                Amount = g.Sum(t => t.Amount ?? 0)
            }).ToList();
        }

        /// <summary>
        /// The transactions as CSV, a line each after the header (amounts in the currency's smallest unit, as they are stored)
        /// </summary>
        public static string Csv(List<SearchTransactionResult> transactions)
        {
            // The header's column order must match the value array below.
            var csv = new StringBuilder("TransactionId,Date,MerchantRefId,TerminalName,TransactionType,Amount,CurrencyId,ResponseCode,Response,ReceiptNo,CardNo\n");
            foreach (var t in transactions)
            {
                // Dates and amounts use the invariant culture, so a decimal comma never splits a
                // field. Null values are written as empty fields.
                csv.AppendLine(string.Join(",", new object[] { t.ID, t.Date?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), t.MerchantRefId, t.TerminalName,
                    t.TransactionTypeName, t.Amount?.ToString(CultureInfo.InvariantCulture), t.CurrencyId, t.ResponseCode, t.TransactionResponseCode, t.ExternalReceiptNo, t.CardNo }
                    .Select(v => Quote(Convert.ToString(v, CultureInfo.InvariantCulture)))));
            }
            return csv.ToString();
        }

        private static string Quote(string value)
        {
            // A field is quoted only when it holds a comma or a quote, and inner quotes are
            // doubled: a"b,c becomes "a""b,c".
            return value != null && (value.Contains(",") || value.Contains("\"")) ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }
    }
}
