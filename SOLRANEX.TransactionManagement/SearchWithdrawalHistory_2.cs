/*
 * Searches withdrawal history and, when asked, builds a CSV export of each row's date and total
 * amount. Execute runs the search on a thread-pool task that also fills the decimalFraction field.
 * GetExportFile later reads that field to convert amounts, so it relies on Execute having run
 * first on the same instance. For a plain search Execute waits for the task; for an export it
 * returns at once while the search and export carry on in the background.
 */
using Framework.Core;
using System;
using System.Linq;
using System.Text;
using Framework.Manager;
using System.Threading.Tasks;
using SOLRANEX.DBHelper;
using Framework.Definitions;
using System.Collections.Generic;
using Common.Message.TransactionMessages;
using SOLRANEX.Utilities;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Search Withdrawal History 
    /// </summary>
    /// <typeparam name="T">Request message type</typeparam>
    /// <typeparam name="R">Response message type</typeparam>
    public class SearchWithdrawalHistory<T, R> : TransformOperationBase<T, R>
        where T : SearchWithdrawalHistoryReq, new()
        where R : SearchWithdrawalHistoryRes, new()
    {

        /// <summary>
        /// Written inside the task started by Execute and read by GetExportFile; it stays 0 until
        /// that task sets it.
        /// </summary>
        int decimalFraction = 0;

        public override string ReportFileName
        {
            get
            {
                return "WithdrawalHistoryReport";
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task taskcon = Task.Run(() =>
            {
                // The bank comes from profile.BankId rather than the request, and Nullable.Value
                // throws if that id is null.
                decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(profile.BankId.Value).ParamValue));
                int count = 0;
                responseParameter.TransactionlList = WithdrawalHistoryDBHelper.WithdrawalHistorySearch(requestParameter);
                if (responseParameter.TransactionlList != null && responseParameter.TransactionlList.Any())
                {
                    count = responseParameter.TransactionlList.First().TotalCount;
                }

                responseParameter.TotalCount = count;
                responseParameter.DecimalFraction = decimalFraction;

                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
               
            });
            // For an export the task is not awaited, so Success below is set while the search may
            // still be running.
            if (!requestParameter.IsForExport)
            {
                taskcon.Wait();
            }

            responseParameter.Success = SuccessEnum.Success;
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var data = new Dictionary<int, string>();

            // The projection is lazy: each row yields its date and its TotalAmount converted from
            // piaster using decimalFraction places.
            var fildDesc = responseParameter.TransactionlList.Select(c => new
            {
                Date = c.Date,
                TotalAmount = AmountConverter.ConvertFromPiaster(c.TotalAmount, decimalFraction),

            });

            StringBuilder sb = new StringBuilder();

            //Headers
            sb.AppendLine("Date,TotalAmount");
            // With no rows, only the header line is returned.
            if (fildDesc.Any() && fildDesc.ToList().Count > 0)
            {
                int count = 0;
                foreach (var item in fildDesc)
                {
                    count++;
                    sb.AppendLine(String.Format("{0},{1}", item.Date, item.TotalAmount));
                }

            }

            return sb;
        }
    }
}
