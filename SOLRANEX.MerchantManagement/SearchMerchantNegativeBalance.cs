/*
 * Searches for merchants with negative balances and can also export them as a CSV report. The
 * query runs in a background task. A plain search waits for the task, while an export does not
 * wait and lets the task produce the file. GetExportFile converts each balance from piasters using
 * the bank's default currency. It writes a CSV with a header row and escaped fields.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.MerchantManagement
{
    public class SearchMerchantNegativeBalance : SearchMerchantNegativeBalance<SearchMerchantNegativeBalanceReq, SearchMerchantNegativeBalanceRes>
    {
    }
    public class SearchMerchantNegativeBalance<T, R> : TransformOperationBase<T, R> where T : SearchMerchantNegativeBalanceReq, new() where R : SearchMerchantNegativeBalanceRes, new()
    {
        #region Public Properties

        /// <summary>
        /// The base name used for the exported report file.
        /// </summary>
        public override string ReportFileName
        {
            get
            {
                return "MerchantNegativeBalanceReport";
            }
        }

        #endregion

        #region Protected Methods

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The response is filled inside the task. On the export path, the task keeps running
            // after Execute returns.
            Task Task = System.Threading.Tasks.Task.Run(() =>
            {
                int TotalCount = 0;
                responseParameter.MerchantBalances = ShadowBalanceDBHelper.GetMerchantNegativeBalance(requestParameter as SearchMerchantNegativeBalanceReq);
                // The grand total is read from the first row, so each row carries the overall
                // count rather than a running index. An empty result gives 0.
                if (responseParameter.MerchantBalances.Count > 0)
                {
                    TotalCount = responseParameter.MerchantBalances.First().TotalCount;
                }
                responseParameter.TotalCount = TotalCount;
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            // Only a plain search waits for the task. On the export path, Success is set while the
            // query may still be running.
            if (!requestParameter.IsForExport)
            {
                Task.Wait();
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
        #endregion

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Throws InvalidOperationException if the profile has no BankId. The currency's
            // ParamValue must parse as an int to look up the decimal fraction.
            var currencyCodeAlpha = SysConfigurationManager.GetDefaultCurrency(profile.BankId.Value);
            var decimalFraction = CurrencyManagement.GetDecimalFraction(System.Convert.ToInt32(currencyCodeAlpha.ParamValue));

            var MerchantBalances = responseParameter.MerchantBalances.Select(b => new
            {
                MerchantId = b.MerchantId,
                MerchantName = b.MerchantName,
                AcquirerId = b.AcquirerId,
                shadowBalance = b.shadowBalance < 0 ? AmountConverter.ConvertFromPiaster(b.shadowBalance, decimalFraction).ToString() : string.Empty,
                amsBalance = b.amsBalance < 0 ? AmountConverter.ConvertFromPiaster(b.amsBalance, decimalFraction).ToString() : string.Empty,
            });

            StringBuilder str = new StringBuilder();
            // Each data row below fills these four columns, and the Balance column takes the
            // shadow balance.
            str.AppendLine("MerchantId,MerchantName,AcquirerId,Balance");
            if (MerchantBalances.Any() && MerchantBalances.ToList().Count > 0)
            {
                foreach (var MerchantBalance in MerchantBalances)
                {
                    str.AppendLine($"{EscapeCsv(MerchantBalance.MerchantId)},{EscapeCsv(MerchantBalance.MerchantName)},{EscapeCsv(MerchantBalance.AcquirerId)},{EscapeCsv(MerchantBalance.shadowBalance)}");
                }
            }
            return str;
        }

        /// <summary>
        /// Quotes a value only if it contains a comma, a quote, CR or LF, and doubles any inner
        /// quotes. For example, Ali "A", Co becomes "Ali ""A"", Co". A null value becomes an empty
        /// field.
        /// </summary>
        private static string EscapeCsv(object value)
        {
            string text = value?.ToString() ?? string.Empty;
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return text;
            }
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }


}
