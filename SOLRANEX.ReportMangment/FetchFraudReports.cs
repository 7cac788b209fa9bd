/*
 * Builds a bank's fraud report files as text. ValidateRequest loads the bank named by BankId and
 * rejects the request if it is not found. BeforeExecute moves the report date to the day after the
 * bank's last fraud report (or after the bank's insertion date if it has none), then saves a new
 * FraudReport row whose returned number becomes ReportCycleNumber. Execute then builds a merchant
 * file, a transaction file or both, one line per record with fields joined by "!~". Execute reads
 * requestBank and ReportCycleNumber, so it relies on the other two methods having run first.
 */
using Common.Message.ReportMessages;
using Framework.Core;
using Common.Exceptions;
using Common.Constants;
using System.Linq;
using SOLRANEX.DBHelper;
using Common.DbPropertyLayer;
using Framework.Manager;
using System;
using System.Collections.Generic;
using SOLRANEX.Utilities;
using System.Text;
using SOLRANEX.Security;
using Common.Message.CubeMessages;

namespace SOLRANEX.ReportMangment
{
    /// <summary>
    /// Closes the generic operation over the concrete fraud report request and response messages.
    /// </summary>
    public class FetchFraudReports : FetchFraudReports<FetchFraudReportReq, FetchFraudReportRes>
    {
    }

    /// <summary>
    /// Derived operations can supply subclassed request and response types, as long as they have
    /// parameterless constructors.
    /// </summary>
    public class FetchFraudReports<T, R> : TransformOperationBase<T, R>
        where T : FetchFraudReportReq, new()
        where R : FetchFraudReportRes, new()
    {
        /// <summary>
        /// Set in ValidateRequest; BeforeExecute and Execute read its Id and Name, so neither can
        /// run before validation succeeds.
        /// </summary>
        protected Bank requestBank { get; set; }
        public List<Merchant> bankMerchants { get; set; }

        /// <summary>
        /// Number returned by ReportsDBHelper.Save in BeforeExecute and appended to every generated
        /// file name, so files from different runs get different names.
        /// </summary>
        protected int ReportCycleNumber { get; set; }

        protected override void ValidateRequest(T requestParameter)
        {
            // An unknown BankId ends the request here with InvalidRequest, before any report row
            // is saved.
            this.requestBank = BankDBHelper.GetBank(requestParameter.BankId);

            if (this.requestBank == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            FraudReport lastReport = ReportsDBHelper.LastFraudReportsByBank(requestParameter.BankId);
            // The request date only moves back, never forward: if the last report was on day 10
            // and day 15 is requested, the date becomes day 11. A requested day of 10 or earlier
            // is left as it is.
            if (lastReport != null && lastReport.ReportDate.HasValue && lastReport.ReportDate.Value.Date < requestParameter.ReportDate.Date)
                ((FetchFraudReportReq)requestParameter).ReportDate = lastReport.ReportDate.Value.Date.AddDays(1);

            // Without any previous report, the requested date is replaced by the day after the
            // bank's insertion date from the in-memory bank list. If the bank is missing from that
            // list, the request date stays unchanged.
            if (lastReport == null)
            {
                var bankDate = Framework.Core.MWServer.Instance.BankFactory.BankList.FirstOrDefault(x => x.Id == requestParameter.BankId);
                if (bankDate != null)
                    ((FetchFraudReportReq)requestParameter).ReportDate = bankDate.InsertionDate.Date.AddDays(1);
            }

            // Records the adjusted report date, so the next run's lookup of the last report starts
            // after it.
            FraudReport fraudReport = new FraudReport();
            fraudReport.InsertionDate = DateTime.Now;
            fraudReport.BankId = requestBank.Id;
            fraudReport.ReportDate = requestParameter.ReportDate;

            this.ReportCycleNumber = ReportsDBHelper.Save(fraudReport);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The list is created before any branch, so a ReportType matching neither check
            // returns an empty list instead of null.
            responseParameter.ReportData = new List<FraudReportData>();
            // Both adds two entries, the merchant file first and then the transaction file.
            if (requestParameter.ReportType == ReportFileType.Merchant || requestParameter.ReportType == ReportFileType.Both)
            {
                string filePart1 = "MerchantFraud" + requestBank.Name;
                var fileContent = CreateMerchantReportFile(requestParameter);

                // The name is prefix plus bank name, then the report date, then ReportCycleNumber,
                // then ".txt".
                responseParameter.ReportData.Add(new FraudReportData
                {
                    FileName = string.Format("{0}{1:yyyMMdd}{2}.txt" , filePart1, requestParameter.ReportDate.Date , ReportCycleNumber),
                    ReportLogs = fileContent,
                    ReportType = ReportType.Merchant,
                    ReportDate = requestParameter.ReportDate
                });
            }

            if (requestParameter.ReportType == ReportFileType.Transaction || requestParameter.ReportType == ReportFileType.Both)
            {
                string filePart1 = "TransactionFraud" + requestBank.Name;
                var fileContent = CreateTransactionReportFile(requestParameter);

                responseParameter.ReportData.Add(new FraudReportData
                {
                    FileName = string.Format("{0}{1:yyyMMdd}{2}.txt", filePart1, requestParameter.ReportDate.Date , ReportCycleNumber),
                    ReportLogs = fileContent,
                    ReportType = ReportType.Transaction,
                    ReportDate = requestParameter.ReportDate
                });
            }
        }

        private string CreateMerchantReportFile(T requestParameter)
        {
            // Uses the report date as adjusted in BeforeExecute, not necessarily the one the
            // caller sent.
            List<MerchantFraudReport> reportData = ReportsDBHelper.GetFraudMerchantReport(requestParameter.BankId , requestParameter.ReportDate);
            StringBuilder stringBuilder = new StringBuilder();

            // A null or empty result yields an empty string, and Execute still adds it as a file
            // entry.
            if (reportData != null && reportData.Any())
            {
                foreach (var missingReport in reportData)
                {
                    BuildMerchantReportRec(stringBuilder, missingReport);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Appends one merchant line with a fixed column order. The returned true is ignored by its
        /// caller.
        /// </summary>
        private bool BuildMerchantReportRec(StringBuilder sBuilder, MerchantFraudReport merchant)
        {
            string actionType = string.Empty;
            string separator = "!~";
            // An ActionType outside the three cases leaves this column empty, but its separator is
            // still written, so later columns keep their positions.
            switch (merchant.ActionType)
            {
                case (int)FraudActionType.Create:
                    actionType = "C";
                    break;
                case (int)FraudActionType.Delete:
                    actionType = "D";
                    break;
                case (int)FraudActionType.Update:
                    actionType = "M";
                    break;
            }
            sBuilder.Append(actionType);
            sBuilder.Append(separator);

            // IsAggregator is checked first, so an aggregator is "A" even if AggregatorId is set.
            // A merchant with only AggregatorId is "S", and any other merchant is "M".
            if (merchant.IsAggregator)
                sBuilder.Append("A");
            else if (merchant.AggregatorId.HasValue)
                sBuilder.Append("S");
            else
                sBuilder.Append("M");

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MerchantId);

            sBuilder.Append(separator);
            // A blank parent ID leaves the column empty rather than writing whitespace.
            if (!string.IsNullOrWhiteSpace(merchant.ParentMerchantID))
            {
                sBuilder.Append(merchant.ParentMerchantID);
            }

            sBuilder.Append(separator);
            sBuilder.Append(merchant.AcquiringMerchantID);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MerchantName);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MerchantCity);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.Address1);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.Address2);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MerchantCategoryCode);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MerchantCategoryName);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.Latitude);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.Longitude);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.CommercialRegistrationNumber);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.ContactNumber);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.CanRefund ? "True" : "False");

            sBuilder.Append(separator);
            // BACC is written only after passing through RC4DataEncryption.DecryptData; a blank
            // value gives an empty column.
            if (!string.IsNullOrWhiteSpace(merchant.BACC))
            {
                sBuilder.Append(RC4DataEncryption.DecryptData(merchant.BACC));
            }

            sBuilder.Append(separator);
            sBuilder.Append(merchant.Currency);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.IsSVA ? "True" : "False");

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MinTransactionAmount);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MaxTransactionAmount);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MonthlyLimitAmount);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.DailyLimitAmount);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MaxTransactionCountPerDay);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.TahweelEnabled ? "True" : "False");

            sBuilder.Append(separator);
            sBuilder.Append(merchant.mVisaEnabled ? "True" : "False");

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MeezaEnabled ? "True" : "False");

            sBuilder.Append(separator);
            sBuilder.Append(merchant.PayLinkEnabled ? "True" : "False");

            sBuilder.Append(separator);
            sBuilder.Append(merchant.EmailAddress);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.TahweelId);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.mVisaId);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.TahweelMobileNumber);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MDRExceptional ? "True" : "False");

            sBuilder.Append(separator);
            sBuilder.Append(merchant.MDREnabled ? "True" : "False");

            sBuilder.Append(separator);
            // Date and time are joined with no space. A null date becomes DateTime.MinValue and is
            // written in that form, not as an empty column.
            sBuilder.AppendFormat("{0:yyyy-MM-ddHH:mm:ss}", merchant.CreationDate.GetValueOrDefault());

            sBuilder.Append(separator);
            sBuilder.Append(merchant.CreationUser);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.ApprovedBy);

            sBuilder.Append(separator);
            sBuilder.AppendFormat("{0:yyyy-MM-ddHH:mm:ss}", merchant.LastModificationDate.GetValueOrDefault());

            sBuilder.Append(separator);
            sBuilder.Append(merchant.NumberOfTerminals);

            sBuilder.Append(separator);
            sBuilder.Append(merchant.NumberOfBranches);

            // Every line ends with a trailing "!~" before the newline, so the last column is
            // followed by the separator.
            sBuilder.AppendLine(separator);
            return true;
        }

        private string CreateTransactionReportFile(T requestParameter)
        {
            List<TransactionFraudReport> reportData = ReportsDBHelper.GetFraudTransactionReport(requestParameter.BankId, requestParameter.ReportDate);
            StringBuilder stringBuilder = new StringBuilder();

            if (reportData != null && reportData.Any())
            {
                foreach (var missingReport in reportData)
                {
                    BuildTransactionReportRec(stringBuilder, missingReport);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Appends one transaction line in a fixed column order, using the same separator and line
        /// ending as the merchant lines.
        /// </summary>
        private bool BuildTransactionReportRec(StringBuilder sBuilder, TransactionFraudReport transaction)
        {
            string separator = "!~";

            sBuilder.Append(transaction.MerchantId);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.AcquirerID);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.SystemTransactionID);

            sBuilder.Append(separator);
            sBuilder.AppendFormat("{0:yyyy-MM-ddHH:mm:ss}", transaction.TransactionDate.GetValueOrDefault());

            sBuilder.Append(separator);
            // The card column comes from NPSEncryptedCardNo run through
            // RC5DataEncryption.DecryptData when that field is non-empty. Otherwise PAN is used if
            // it is not blank, and the column is empty if both are missing.
            if (string.IsNullOrEmpty(transaction.NPSEncryptedCardNo))
            {
                if (!string.IsNullOrWhiteSpace(transaction.PAN))
                {
                    sBuilder.Append(transaction.PAN);
                }
            }
            else
            {
                sBuilder.Append(RC5DataEncryption.DecryptData(transaction.NPSEncryptedCardNo));
            }

            sBuilder.Append(separator);
            sBuilder.Append(transaction.Currency);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.TerminalID);

            sBuilder.Append(separator);
            string terminalType = string.Empty;
            // Only the four listed terminal types produce text. Any other value leaves the column
            // empty, and its separator is still written.
            switch (transaction.TerminalType)
            {
                case (int)TerminalTypeEnum.MPOS:
                    terminalType = "mpos";
                    break;
                case (int)TerminalTypeEnum.POS:
                    terminalType = "POS";
                    break;
                case (int)TerminalTypeEnum.WT:
                    terminalType = "WT";
                    break;
                case (int)TerminalTypeEnum.DQR:
                    terminalType = "DQR";
                    break;
            }
            sBuilder.Append(terminalType);

            sBuilder.Append(separator);
            if (!string.IsNullOrWhiteSpace(transaction.AuthResponseCode))
            {
                sBuilder.Append(transaction.AuthResponseCode);
            }

            sBuilder.Append(separator);
            // Fills the cache the first time a transaction needs it, before the type lookup below.
            if (CacheManager.Instance.TransactionTypesList == null)
                CacheManager.Instance.Init();

            var transactionType = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == transaction.TransactionType).FirstOrDefault();
            // Writes the type's DTFTxnActionCode when it has one, and 0 when it is null.
            int actionCode = transactionType.DTFTxnActionCode.HasValue ? Convert.ToInt32(transactionType.DTFTxnActionCode) : 0;
            sBuilder.Append(actionCode);

            sBuilder.Append(separator);
            // A missing original transaction ID gives an empty column, not 0.
            if (transaction.OriginalTransactionID.HasValue)
            {
                sBuilder.Append(transaction.OriginalTransactionID.GetValueOrDefault());
            }

            sBuilder.Append(separator);
            sBuilder.Append(transaction.TransactionAmount);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.TipsorConvFees);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.MDRValue);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.AcquirerFees);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.ConsumerAmount);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.TransactionNetAmount);

            sBuilder.Append(separator);
            sBuilder.Append(transaction.NetworkReferenceNumber);

            // Same trailing-separator line ending as the merchant file.
            sBuilder.AppendLine(separator);
            return true;
        }
    }
}
