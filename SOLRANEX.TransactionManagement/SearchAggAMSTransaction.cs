/*
 * Searches aggregated AMS transactions for a bank or merchant, fills the response totals and, on
 * request, produces a CSV export. Execute first chooses a currency: the merchant's settlement
 * currency when the merchant has a SettlementId, otherwise the bank's default currency. The search
 * runs in a Task. For an ordinary search Execute waits on that task; for an export it returns
 * Success at once while the task goes on to call CallGetAndSaveExportFile. GetExportFile reads the
 * decimalFraction field that the task sets, so the two share that state.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SOLRANEX.Utilities;

namespace SOLRANEX.TransactionManagement
{
    #region Legacy

    /// <summary>
    /// Fixes the generic operation to the aggregator AMS search request and response types.
    /// </summary>
    public class SearchAggAMSTransaction : SearchAggAMSTransaction<SearchAggAMSTransactionReq, SearchAggAMSTransactionRes>
    {
        public SearchAggAMSTransaction() : base()
        {
        }
    }

    #endregion Legacy

    /// <summary>
    /// Searches the AMS transactions.
    /// </summary>
    public class SearchAggAMSTransaction<T, R> : TransformOperationBase<T, R>
        where T : SearchAggAMSTransactionReq, new()
        where R : SearchAggAMSTransactionRes, new()
    {
        /// <summary>
        /// Assigned inside the search task and read later by GetExportFile; it is set only when the
        /// search returns rows, so an empty result leaves its earlier value.
        /// </summary>
        private int decimalFraction;

        public override string ReportFileName
        {
            get
            {
                return "AggregatorAMSTransactionsReport";
            }
        }

        /// <summary>
        /// Executes the specified request parameter.
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        /// <param name="responseParameter">The response parameter.</param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int currencyId;
            // A positive MerchantRefID selects the merchant path; zero or negative falls back to
            // the bank default currency, with a missing BankId read as 0.
            if (requestParameter.MerchantRefID > 0)
            {
                Merchant merchantsdata = MerchantDBHelper.GetMerchant(Convert.ToInt64(requestParameter.MerchantRefID),false);
                int? settlementId = merchantsdata.SettlementId;

                if (settlementId.HasValue)
                {
                    MerchantSettlement settlementData = MerchantSettlementDBHelper.GetMerchantSettlement(settlementId.Value);

                    // SettCurrency is converted to an int currency id; a merchant without a
                    // SettlementId uses the bank default instead.
                    currencyId = Convert.ToInt32(settlementData.SettCurrency);
                }
                else
                {
                    currencyId = Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId.GetValueOrDefault()).ParamValue);
                }
            }
            else
            {
                currencyId = Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId.GetValueOrDefault()).ParamValue);
            }

            // The lambda captures both parameters and writes the response from the task's thread.
            Task taskSearchAggAMSTransaction = Task.Run(() =>
            {
                int totalCount = 0;
                decimal totalAmount = 0;
                decimal totalNetAmount = 0;

                responseParameter.TransactionlList = AggAMSTransactionsDBHelper.AggAMSTransactionSearch(requestParameter);
                if (responseParameter.TransactionlList.Count > 0)
                {
                    decimalFraction = CurrencyManagement.GetDecimalFraction(currencyId);
                    // Totals come from the first row's TotalTransaction fields; with no rows,
                    // count, amount and net amount all stay zero.
                    totalCount = responseParameter.TransactionlList.First().TotalTransactionCount;
                    totalAmount = responseParameter.TransactionlList.First().TotalTransactionAmount;
                    totalNetAmount = responseParameter.TransactionlList.First().TotalTransactionNetAmount;
                }

                responseParameter.TotalTransactionCount = totalCount;
                responseParameter.TotalTransactionAmount = totalAmount;
                responseParameter.TotalTransactionNetAmount = totalNetAmount;
                responseParameter.DecimalFraction = decimalFraction;

                // The export runs after the list and totals are assigned, so it sees the complete
                // search result.
                if (requestParameter.IsForExport)
                {
                    base.CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });

            // Export requests are not awaited, so Success is set while the task may still be
            // searching and exporting, and exceptions thrown in the task do not surface here.
            if (!requestParameter.IsForExport)
            {
                taskSearchAggAMSTransaction.Wait();
            }

            responseParameter.Success = SuccessEnum.Success;
        }

        public override System.Text.StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Joins merchant id and name with a hyphen, and the account type name (empty when
            // unset) and account number the same way. Every amount is converted with the shared
            // decimalFraction.
            var dt = responseParameter.TransactionlList.Select(c => new
                    {
                        Merchant = c.MerchantID + "-" + c.MerchantName,
                        Account = (c.SettlementAccountType.HasValue ? ((MerchantAccountType)c.SettlementAccountType.Value).ToString() : "" ) + "-" + c.SettBankAccNumber,
                        TotalAmount = AmountConverter.ConvertFromPiaster(c.TotalAmount, decimalFraction),
                        TotalNetAmount = AmountConverter.ConvertFromPiaster(c.TotalNetAmount, decimalFraction),
                        BankMDR = AmountConverter.ConvertFromPiaster(c.BankMDR, decimalFraction),
                        MerchnatMDR = AmountConverter.ConvertFromPiaster(c.MerchnatMDR, decimalFraction),
                        TotalConsumerAmount = AmountConverter.ConvertFromPiaster(c.TotalConsumerAmount, decimalFraction),
                        TotalWithdrawalAmount = AmountConverter.ConvertFromPiaster(c.TotalWithdrawalAmount, decimalFraction),
                        RemainingAmount = AmountConverter.ConvertFromPiaster(c.RemainingAmount, decimalFraction),
                        DueAmount = AmountConverter.ConvertFromPiaster(c.WithdrawalAmount, decimalFraction)
                    });

            StringBuilder columnContent = new StringBuilder();

            // The header's ten columns match the ten format placeholders below, in the same order.
            columnContent.AppendLine("Merchant,Account,Total Amount,Total Net Amount,Bank MDR,Merchnat MDR,Total Consumer Amount,Total Withdrawal Amount,Remaining Amount,Due Amount");

            // With no rows only the header line is returned.
            if (dt.Any() && dt.ToList().Count > 0)
            {
                foreach (var item in dt)
                {
                    columnContent.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
                        item.Merchant,
                        item.Account,
                        item.TotalAmount,
                        item.TotalNetAmount,
                        item.BankMDR,
                        item.MerchnatMDR,
                        item.TotalConsumerAmount,
                        item.TotalWithdrawalAmount,
                        item.RemainingAmount,
                        item.DueAmount));
                }
            }

            return columnContent;
        }
    }
}
