/*
 * Builds fixed-width settlement text for a bank, or for one merchant, one day at a time: an FH
 * header, one FB row per transaction, an FT trailer with totals, and a separate per-merchant
 * summary. ValidateRequest loads the bank and hosts that every later step dereferences,
 * BeforeExecute picks the cycle number for the header, Execute loops over the days, and
 * AfterExecute stores the cycle back on the bank. Each day goes through CreateDTFFile, which
 * writes rows through BuildFBRec and AddDTFBody and then calls DTFSummary. In service mode the
 * same pass also posts missing AMS entries, updates unsettled ones, moves merchant balances and
 * realigns balances. bankMerchants, hostsList, feesSystem, requestBank and SettlementCycleNumber
 * are shared instance state that these methods read and extend.
 */
using System;
using System.Collections.Generic;
using Framework.Core;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Framework.Manager;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using Common.Exceptions;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using SOLRANEX.Security;
using System.IO;
using Common.Message.Framework.core;
using Newtonsoft.Json;

namespace SOLRANEX.TransactionManagement
{
    public class FetchMerchantSettlementLibya<T, R> : TransformOperationBase<T, R>
      where T : FetchMerchantSettlementReq, new()
      where R : FetchMerchantSettlementRes, new()
    {
        #region Overridden Methods
        /// <summary>
        /// Overwritten on each DTF day with that day's summary file name, so after the day loop it
        /// names the summary of the last day processed.
        /// </summary>
        public override string ReportFileName { get; set; }
        /// <summary>
        /// Set in ValidateRequest. BeforeExecute, Execute, CreateDTFFile, GetAcquirerFees and
        /// CalcNetSettlement read it, and AfterExecute writes the new cycle date and number back to
        /// it.
        /// </summary>
        protected Bank requestBank { get; set; }
        /// <summary>
        /// Merchant data for the run, emptied at the start of Execute. CreateDTFFile,
        /// CreateMissingAMSTxn, BuildFBRec and DTFSummary append any merchant they need but cannot
        /// find here, so later lookups in the same run hit the list instead of the database.
        /// </summary>
        public List<MerchantDataDTF> bankMerchants { get; set; }
        /// <summary>
        /// All hosts, read once in ValidateRequest. BuildFBRec matches a transaction's HostRefId
        /// against it to choose the card network identifier and the AMS message format.
        /// </summary>
        public List<Host> hostsList { get; set; }
        /// <summary>
        /// Printed as two digits at the end of the FH header line. BeforeExecute keeps it within 1
        /// to 99 so the "{0:00}" format never widens.
        /// </summary>
        protected int SettlementCycleNumber { get; set; }
        /// <summary>
        /// Fee rows for the bank, replaced in CreateDTFFile on every day that has transactions and
        /// then handed to BuildFBRec.
        /// </summary>
        protected List<FeesViewModel> feesSystem = new List<FeesViewModel>();

        /// <summary>
        /// Loads the bank and the host list before anything else runs. A bank id with no bank row
        /// stops the operation with InvalidRequest, so later steps can dereference requestBank
        /// without checking it.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            // The hosts are loaded in the next line even when this lookup fails, because the null
            // check comes after both loads.
            requestBank = BankDBHelper.GetBank(requestParameter.BankId);
            hostsList = HostsDBHelper.GetAllHosts();
            if (requestBank == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        /// <summary>
        /// Derives the cycle number from the bank's last run. For example, a last run earlier today
        /// with number 3 gives 4, and a last run on an earlier day gives One. A bank with no last
        /// cycle date leaves the field at its default 0, which the range check below turns into
        /// One.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (requestBank.LastSettCycleDate != null)
            {
                if (DateTime.Now.Date > requestBank.LastSettCycleDate.Value.Date)
                {
                    // A new calendar day restarts numbering, whatever number was stored for the
                    // previous day.
                    SettlementCycleNumber = (int)SettlementCyclePerDay.One;
                }
                else
                {
                    // Increment the cycle number
                    SettlementCycleNumber = requestBank.LastSettCycleNum + 1;
                }
            }

            // Reset the cycle number
            if (SettlementCycleNumber <= 0 || SettlementCycleNumber > 99)
            {
                // Reached when the field is still 0 or when the increment passed 99. For example,
                // a bank at cycle 99 today gets One, not 100.
                SettlementCycleNumber = (int)SettlementCyclePerDay.One;

            }

        }

        /// <summary>
        /// Picks the file prefix and output path, then runs the day loop on a task. The caller
        /// waits for the task only in service mode. Otherwise the method returns while files are
        /// still being built, and the ExportedFilesDownload row tracks progress.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            bankMerchants = new List<MerchantDataDTF>();
            // A positive MerchantRefId narrows the run to one merchant. Null or zero falls through
            // to the bank-wide branch.
            if (requestParameter.MerchantRefId != null
              && requestParameter.MerchantRefId > 0)
            {
                // Seeds bankMerchants with the requested merchant so the lookups in later steps
                // find it without another query. Its trimmed name becomes the file prefix.
                MerchantDataDTF merchant = MerchantDBHelper.GetMerchantDataDTF((long)requestParameter.MerchantRefId.Value, true);
                bankMerchants.Add(merchant);
                requestParameter.FilePrefex = merchant.MerchantName.Trim();
            }
            else if (requestBank != null)
            {
                requestParameter.FilePrefex = requestBank.Name;
            }
            // Only DateFrom is cut to its date. For example, DateFrom at midnight on day D and
            // DateTo at 15:00 on day D+2 differ by 2 days and 15 hours, so Days is 2 and the loop
            // runs for offsets 2, 1 and 0. A DateTo before DateFrom gives a negative count and no
            // iterations.
            var dayCount = (requestParameter.DateTo.GetValueOrDefault() - requestParameter.DateFrom.GetValueOrDefault().Date).Days;
            string zipPath = string.Empty;
            string zipedPath = string.Empty;
            string finalPath = string.Empty;
            // The path variables stay empty in service mode, so the response path is empty there
            // and no file is saved.
            if (!requestParameter.IsWindowsServices)
            {
                zipedPath = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PathToSaveManualSettlementReports);
                // A relative path made of the bank name, a ddMMyyyy folder, and a file name built
                // from the bank id, a timestamp and a GUID without dashes. The GUID keeps two
                // exports started in the same second from colliding.
                zipPath = Path.Combine(requestBank.Name, DateTime.Now.ToString("ddMMyyyy"),
                  string.Format("{0}{1}{2}.zip",
                    requestBank.Id, DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString("N")));

                // The configured root plus the relative path. The same full path is the key that
                // the later UpdateExportedFilesDownload call uses to find the tracking row.
                finalPath = Path.Combine(zipedPath, zipPath);
            }
            // Set before the task starts, so a caller in non-service mode gets the relative
            // location immediately, even though the file is written later.
            responseParameter.GenerateFilePath = zipPath;
            var task = Task.Run(() =>
            {
                if (!requestParameter.IsWindowsServices)
                {
                    // Records the export as InProgress under the current user before any day is
                    // processed. The row changes to Done only after the file is saved.
                    var report = new ExportedFilesDownload();
                    // Only the DTF type gets a display name. Any other type saves the row with
                    // ExportFileName unset.
                    if (requestParameter.SettlementType == (int)SettlementType.DTF)
                    {
                        report.ExportFileName = "Settlement File - DTF";
                    }
                    report.ExportFileFullPath = finalPath;
                    report.CreateDate = DateTime.Now;
                    report.UserId = this.profile.UserId;
                    report.Status = (int)RenroNexLookup.InProgress;
                    ExportedFilesDownloadsDBHelper.SaveExportedFilesDownload(report);
                }
                // Maps each file name to its text content. Names contain the day, so each
                // iteration adds new keys.
                Dictionary<string, string> transactionFiles = new Dictionary<string, string>();
                // Counts down, so days are processed from the latest to DateFrom. After the loop,
                // the response fields hold the values for the DateFrom iteration.
                while (dayCount >= 0)
                {
                    // Each day gets its own settlement id.
                    requestParameter.SettlementId = Guid.NewGuid().ToString("N");
                    // ByDate keeps DateFrom's time of day. In service mode, CreateMissingAMSTxn
                    // and CreateDTFFile may still move it.
                    requestParameter.ByDate = requestParameter.DateFrom.Value.AddDays(dayCount);
                    if (requestParameter.IsWindowsServices)
                    {
                        // Runs before CreateDTFFile so that transactions missing from AMS are
                        // posted before the rows that check AMS records are built. It may also
                        // move ByDate to the first day not yet audited.
                        CreateMissingAMSTxn(requestParameter);
                    }

                    // Only the DTF type produces output. Other types still step through the days
                    // but build nothing.
                    if (requestParameter.SettlementType == (int)SettlementType.DTF)
                    {
                        responseParameter.SettlementDate = requestParameter.ByDate;
                        String dtfSummary = String.Empty;
                        // Returns the FH, FB and FT text and fills the summary through the out
                        // parameter. The summary stays empty when the day has no transactions.
                        responseParameter.TransactionLogs = CreateDTFFile(requestParameter, out dtfSummary);
                        responseParameter.DTFSummary = dtfSummary;
                        // The file name is also kept in ReportFileName. The "yyy" year pattern
                        // prints the full year when the year has four digits.
                        responseParameter.DTFSummaryFileName = ReportFileName =
                          string.Format("{0}-DTFSummary-{1:yyyMMdd}.txt", requestParameter.FilePrefex, 
                          requestParameter.ByDate.Value);
                        responseParameter.FileName = string.Format("{0}-DTF-{1:yyyMMdd}.txt",
                          requestParameter.FilePrefex, requestParameter.ByDate.Value);
                        responseParameter.SettlementDate = requestParameter.ByDate;
                        if (!requestParameter.IsWindowsServices)
                        {
                            // Days without transactions give an empty summary and add no summary
                            // entry, but the DTF file itself is always added, even if it holds
                            // only the header and trailer.
                            if (!String.IsNullOrEmpty(responseParameter.DTFSummary))
                            {
                                transactionFiles.Add(responseParameter.DTFSummaryFileName, responseParameter.DTFSummary);
                            }
                            transactionFiles.Add(responseParameter.FileName, responseParameter.TransactionLogs);
                        }
                    }
                    dayCount--;
                }
                if (!requestParameter.IsWindowsServices)
                {
                    // Writes all collected day files to the full path in one call once every day
                    // is done. Nothing reaches disk earlier.
                    DataUtility.SaveFile(finalPath, transactionFiles, null);
                    // Matched by ExportFileFullPath, with only the update time and Done status
                    // filled in.
                    ExportedFilesDownloadsDBHelper.UpdateExportedFilesDownload(new ExportedFilesDownload
                    {
                        ExportFileFullPath = finalPath,
                        UpdateDate = DateTime.Now,
                        Status = (int)RenroNexLookup.Done
                    });
                }
            });
            if (requestParameter.IsWindowsServices)
            {
                // Service mode blocks here, so the response is complete when Execute returns, and
                // the balance and audit updates in CreateDTFFile have finished.
                task.Wait();
            }
        }

        /// <summary>
        /// Saves the cycle used by this run, so the next run's BeforeExecute continues the
        /// numbering. DTFDomestic runs leave the bank row untouched.
        /// </summary>
        protected override void AfterExecute(T requestParameter, R responseParameter)
        {
            if (requestParameter.SettlementType != (int)SettlementType.DTFDomestic)
            {
                requestBank.LastSettCycleDate = DateTime.Now;
                requestBank.LastSettCycleNum = SettlementCycleNumber;
                BankDBHelper.SaveBank(requestBank);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Builds one day's DTF text and returns it, with the per-merchant summary passed out
        /// through dtfSummary. In service mode it first moves ByDate to the first day without an
        /// audit. It then fetches the transactions, drops request and response pairs, writes the
        /// header, one FB row per usable transaction and the trailer, and settles past days against
        /// the balances.
        /// </summary>
        private string CreateDTFFile(T requestParameter, out string dtfSummary)
        {
            dtfSummary = string.Empty;
            #region Get transactions for the merchant for this date
            // Fills gaps in the audit trail. If the last audited day is L and ByDate is L+3, then
            // ByDate minus one day (L+2) is later than L, so ByDate becomes L+1. With ByDate at
            // L+1 the two values are equal and nothing changes. With no audit at all, processing
            // starts from the bank's insertion date.
            if (requestParameter.IsWindowsServices)
            {
                SettlementAudit lastSettlementInfo = SettlementAuditDBHelper.GetMaxSettlementAudit(requestParameter.BankId, (int)SettlementDetailLevel.Transaction);
                if (lastSettlementInfo != null && lastSettlementInfo.SettlementDate != null &&
                  (lastSettlementInfo.SettlementDate.Value.Date != requestParameter.ByDate.Value.AddDays(-1)
                  && requestParameter.ByDate.Value.AddDays(-1) > lastSettlementInfo.SettlementDate.Value.Date))
                {
                    (requestParameter as FetchMerchantSettlementReq).ByDate = lastSettlementInfo.SettlementDate.Value.AddDays(1);
                }
                else if (lastSettlementInfo == null && requestBank != null)
                {
                    (requestParameter as FetchMerchantSettlementReq).ByDate = requestBank.InsertionDate.Date;
                }

            }

            // The window runs from ByDate to one tick before ByDate plus one day. That is one full
            // calendar day only when ByDate is at midnight.
            List<MerchantSettlementTransaction> transactions = TransactionDBHelper.GetMerchantSettlementTransactions(requestParameter.BankId, requestParameter.MerchantRefId, requestParameter.ByDate, requestParameter.ByDate.Value.AddDays(1).AddTicks(-1));

            #region Remove Finacial Request/Response
            // Each FinancialRequest row is removed together with the row whose ID equals its
            // OriginalTxnId. If that referenced row is not in the list, only the request row is
            // dropped.
            List<MerchantSettlementTransaction> reqTxns = new List<MerchantSettlementTransaction>();
            reqTxns.AddRange(transactions.Where(s => s.TxnTypeId == (int)TransactionTypeLookup.FinancialRequest).ToList());
            if (reqTxns != null && reqTxns.Count() > 0)
            {
                foreach (var tran in reqTxns)
                {
                    var respTrans = transactions.FirstOrDefault(s => s.ID == tran.OriginalTxnId);
                    if (respTrans != null)
                    {
                        transactions.Remove(respTrans);
                    }
                    transactions.Remove(tran);
                }
            }
            #endregion
            #region Create the table rows and get the total amount
            StringBuilder writer = new StringBuilder();
            // Header line: "FH", the bank name passed through PadLeftExact with width 64, today's
            // date as yyyy-MM-dd, and the cycle number as two digits.
            writer.Append("FH");
            writer.Append(requestBank.Name.PadLeftExact(64, ' '));
            writer.AppendFormat("{0:yyyy-MM-dd}", DateTime.Now);
            writer.AppendLine(string.Format("{0:00}", SettlementCycleNumber));

            // The overall count plus a count, credit total and debit total for each of Tahweel,
            // mVisa and card. BuildFBRec updates them through ref parameters, and the trailer
            // prints them.
            long recordsCount = 0;

            decimal totalCreditAmount = 0;
            decimal totalDebitAmount = 0;

            long tahweelRecordsCount = 0;
            decimal totalTahweelCreditAmount = 0;
            decimal totalTahweelDebitAmount = 0;

            long mVisaRecordsCount = 0;
            decimal totalmVisaCreditAmount = 0;
            decimal totalmVisaDebitAmount = 0;

            long cardRecordsCount = 0;
            decimal totalCardCreditAmount = 0;
            decimal totalCardDebitAmount = 0;

            if (transactions != null
              && transactions.Any())
            {
                // Collects distinct merchant ids from the day's rows that are not yet in
                // bankMerchants. They are sent in a single ID-column DataTable so one query loads
                // them all.
                var merchants = transactions.Select(x => x.MerchantRefId).Distinct().Where(s => bankMerchants.All(x => x.MerchantRefId != s)).ToList();
                if (merchants.Count > 0)
                {
                    DataTable table = new DataTable("MerchantIDList");

                    table.Columns.Add("ID", typeof(long));
                    foreach (var merch in merchants)
                    {
                        long val = merch.Value;
                        table.Rows.Add(val);
                    }

                    var merchantsList = MerchantDBHelper.GetMerchantByIDs(table, true);
                    if (merchantsList != null)
                    {
                        bankMerchants.AddRange(merchantsList);
                    }
                }
                // Fees are refreshed for every day that has transactions.
                feesSystem = FeesDBHelper.GetFeesByBankId(requestParameter.BankId, 0, false);
                
                foreach (var trans in transactions)
                {
                    // The count is raised before the call so BuildFBRec can print it as the row's
                    // sequence number. When BuildFBRec skips a row, the decrement gives the number
                    // back. For example, with three rows where the second is skipped, the rows
                    // written are numbered 1 and 2.
                    recordsCount++;
                    if (!BuildFBRec(writer, recordsCount, trans, ref totalCreditAmount, ref totalDebitAmount,
                      ref tahweelRecordsCount, ref totalTahweelCreditAmount, ref totalTahweelDebitAmount,
                      ref mVisaRecordsCount, ref totalmVisaCreditAmount, ref totalmVisaDebitAmount,
                      ref cardRecordsCount, ref totalCardCreditAmount, ref totalCardDebitAmount, feesSystem, requestParameter.IsWindowsServices))
                    {
                        recordsCount--;
                    }
                }
                // Only past days in service mode reach this block. It runs after the FB loop
                // because it sums the TotalTransactionAmount values that BuildFBRec wrote.
                if (requestParameter.ByDate.Value.Date < DateTime.Now.Date && requestParameter.IsWindowsServices)
                {
                    // One representative row per merchant, so each merchant is handled once per
                    // day.
                    var txns = transactions.GroupBy(x => x.MerchantRefId).Select(x => x.FirstOrDefault()).ToList();
                    if (txns.Any())
                    {
                        List<AMSTransactions> amsTxns = new List<AMSTransactions>();
                        foreach (var item in txns)
                        {
                            // A null merchant id is looked up as 0. A merchant that already has an
                            // audit row for this day skips both the balance move and the new audit
                            // row.
                            if (SettlementAuditDBHelper.GetSettlementAudit(item.MerchantRefId != null ? item.MerchantRefId.Value : 0, requestParameter.ByDate) == null)
                            {
                                // Reads the merchant's AMS entries for the same day window. The
                                // list is used only to decide whether a balance move happens.
                                amsTxns = AMSTransactionsDBHelper.GetAMSTransactionByDate(requestBank.Id, item.MerchantRefId.GetValueOrDefault(), requestParameter.ByDate.GetValueOrDefault(),
                                    requestParameter.ByDate.Value.AddDays(1).AddTicks(-1));
                                #region Merchant Balance Migration
                                // Only merchants whose representative row is not an SVA account
                                // have their settled net moved out.
                                if (item.IsSVAAccount == false)
                                {
                                    MerchantDataDTF merchant = new MerchantDataDTF();
                                    // The merchant is taken from bankMerchants when present;
                                    // otherwise it is loaded and added to the list for later rows.
                                    var merchantIndex = bankMerchants.FindIndex(s => s.MerchantRefId == item.MerchantRefId);
                                    if (merchantIndex == -1)
                                    {
                                        merchant = MerchantDBHelper.GetMerchantDataDTF(item.MerchantRefId.GetValueOrDefault(), true);
                                        bankMerchants.Add(merchant);
                                    }
                                    else
                                    {
                                        merchant = bankMerchants[merchantIndex];
                                    }
                                    if (amsTxns != null && amsTxns.Any())
                                    {
                                        // Sums the net values that BuildFBRec stored on each of
                                        // this merchant's rows. Rows that BuildFBRec skipped keep
                                        // whatever value they came with.
                                        decimal totNetAmount = transactions.Where(x => x.MerchantRefId == item.MerchantRefId).Sum(x => x.TotalTransactionAmount).GetValueOrDefault();
                                        BalanceManagement balManager = new BalanceManagement();
                                        // First shadow-balance call: a Withdrawal debit of the
                                        // whole day's net, with the balance checked as part of the
                                        // withdrawal.
                                        balManager.ExecuteOperation(new ShadowBalanceReq()
                                        {
                                            MethodId = (int)ShadowBalanceUpdateAction.Withdrawal,
                                            TrxnAmount = totNetAmount,
                                            TrxnAction = (int)TransactionAction.Debit,
                                            MerchantRefId = merchant.MerchantRefId,
                                            CheckBalanceWithWithdrawal = true,
                                            TransactionType = (int)TransactionTypeLookup.NonFinancial,
                                            CurrencyId = Convert.ToInt32(SOLRANEXConstants.LYDCurrencyCode),
                                            BankId = merchant.BankId
                                        });

                                        // Posts the same net to AMS as a negated non-financial
                                        // withdrawal. For example, a day net of 45000 is posted as
                                        // -45000 in Libyan dinar.
                                        new AMSService().ExecuteOperation(new AMSReq()
                                        {
                                            IsWithdrawalTransaction = true,
                                            Merchant = new Merchant()
                                            {
                                                MerchantRefId = merchant.MerchantRefId,
                                                MerchantName = merchant.MerchantName,
                                                WalletAccountId = merchant.WalletAccountId,
                                                AcquirerId = merchant.AcquirerId,
                                                MerchantId = merchant.MerchantId,
                                                CategoryCodeId = merchant.CategoryCodeId,
                                                SettlementId = merchant.SettlementId,
                                                IsSVAAccount = merchant.IsSVAAccount,
                                                BankId = merchant.BankId,
                                                AggregatorId = merchant.AggregatorId
                                            },
                                            AMSTransactionNetAmount = totNetAmount * (-1),
                                            SettlementDate = requestParameter.ByDate,
                                            TransactionTypeId = (int)TransactionTypeLookup.NonFinancial,
                                            CurrencyID = Convert.ToInt32(SOLRANEXConstants.LYDCurrencyCode)
                                        });

                                        // Second shadow-balance call for the same amount, this
                                        // time with MethodId 1 and the net amount filled in as
                                        // well.
                                        balManager.ExecuteOperation(new ShadowBalanceReq()
                                        {
                                            MethodId = 1,
                                            TrxnAmount = totNetAmount,
                                            TrxnNetAmount = totNetAmount,
                                            TrxnAction = (int)TransactionAction.Debit,
                                            MerchantRefId = merchant.MerchantRefId,
                                            TransactionType = (int)TransactionTypeLookup.NonFinancial,
                                            CurrencyId = Convert.ToInt32(SOLRANEXConstants.LYDCurrencyCode),
                                            BankId = merchant.BankId
                                        });
                                    }
                                }
                                #endregion

                                // Audit row for this merchant and day. On a later run, the audit
                                // lookup above finds it and the balance move is not repeated.
                                SettlementAudit settlementAudit = new SettlementAudit();
                                settlementAudit.MerchantRefId = item.MerchantRefId != null ? item.MerchantRefId.Value : (long?)null;
                                settlementAudit.CreateDateTime = DateTime.Now;
                                settlementAudit.SettlementDate = requestParameter.ByDate.GetValueOrDefault();
                                settlementAudit.BankId = requestParameter.BankId;
                                settlementAudit.SettlementFileType = (int)SettlementDetailLevel.Transaction;
                                SettlementAuditDBHelper.SaveSettlementAudit(settlementAudit);
                            }

                            // check and fix balance
                            var merchAccBalance = AMSBalanceDBHelper.GetMerchantAMSBalance(item.MerchantRefId.GetValueOrDefault());
                            // Three figures are compared for the merchant: the AMS balance row,
                            // the shadow balance, and the net sum of AMS transactions. This check
                            // runs for every representative row, whether or not the day was
                            // already audited.
                            var merchBalance = ShadowBalanceDBHelper.GetShadowBalance(item.MerchantRefId.GetValueOrDefault());
                            var merchAmsBalance = AMSTransactionsDBHelper.GetAMSTransactionNetAmountByMerchant(item.MerchantRefId.GetValueOrDefault());
                            // If the AMS balance differs from either of the other two figures, the
                            // AMS net sum wins. Both balance stores are rewritten to it.
                            if (merchAccBalance != null && merchBalance != null &&
                              (merchAccBalance.Balance != merchBalance.CurrentBalance || merchAccBalance.Balance != merchAmsBalance))
                            {
                                // The previous balance is kept so the audit messages below can
                                // show the old and new values.
                                var merchAccBalanceOld = merchAccBalance.Balance;
                                merchAccBalance.Balance = merchAmsBalance;
                                AMSBalanceDBHelper.UpdateBalance(merchAccBalance);
                                ShadowBalanceDBHelper.MigrateShadowBalance(merchBalance.MerchantRefId, merchBalance.AccType,
                                  merchBalance.BalanceLimit, merchAmsBalance, merchBalance.BookedBalance);
                                // Plain-text shadow-balance audit that records the merchant, the
                                // account type, the new value and the old value.
                                ShadowBalanceAuditDBHelper.ShadowBalanceAuditInsert(new ShadowBalanceAudit()
                                {
                                    AuditMessage = string.Format(AMSConstants.AMSBalanceAuditBalanceErrorMessage,
                                                                           "Balance Error 2",
                                                                           Convert.ToString(item.MerchantRefId), merchBalance.AccType == (int)AccountType.BACC ? "BACC" : "SVA",
                                                                           Convert.ToString(merchAmsBalance), merchAccBalanceOld),
                                    CreateDate = DateTime.Now,
                                    MerchantRefId = item.MerchantRefId.GetValueOrDefault()
                                });
                                // The same message is stored in the AMS balance log, encrypted
                                // with RC5DataEncryption.
                                AMSBalanceAuditDBHelper.SaveAMSBalanceLog(new AMSBalanceAudit()
                                {
                                    AMSBalanceId = merchAccBalance.AMSBalanceId,
                                    CreateDate = DateTime.Now,
                                    AuditMessage = RC5DataEncryption.EncryptData(string.Format(AMSConstants.AMSBalanceAuditBalanceErrorMessage,
                                                                           "Balance Error 3",
                                                                           Convert.ToString(item.MerchantRefId), merchBalance.AccType == (int)AccountType.BACC ? "BACC" : "SVA",
                                                                           Convert.ToString(merchAmsBalance), merchAccBalanceOld))
                                });
                            }
                        }
                    }
                }
                // Runs after the FB loop because it reads the MDR values and amounts that
                // BuildFBRec filled in on each row.
                dtfSummary = DTFSummary(transactions);
            }
            #endregion
            #endregion
            // Trailer: the overall count, then overall credit and debit totals, then count, credit
            // and debit for Tahweel, mVisa and card, in that order, with no line break at the end.
            writer.Append("FT");
            writer.AppendFormat("{0:0000000000}", recordsCount);

            // A non-negative total gets an explicit plus sign, and a negative total gets .NET's
            // own minus sign. For example, 12.5 becomes "+000000012.500" and -5 becomes
            // "-000000005.000", both 14 characters wide.
            writer.AppendFormat((totalCreditAmount >= 0) ? "{0:+000000000.000}" : "{0:000000000.000}", totalCreditAmount);
            writer.AppendFormat((totalDebitAmount >= 0) ? "{0:+000000000.000}" : "{0:000000000.000}", totalDebitAmount);

            writer.AppendFormat("{0:0000000000}", tahweelRecordsCount);
            writer.AppendFormat((totalTahweelCreditAmount >= 0) ? "{0:+000000000.000}" : "{0:000000000.000}", totalTahweelCreditAmount);
            writer.AppendFormat((totalTahweelDebitAmount >= 0) ? "{0:+000000000.000}" : "{0:000000000.000}", totalTahweelDebitAmount);

            writer.AppendFormat("{0:0000000000}", mVisaRecordsCount);
            writer.AppendFormat((totalmVisaCreditAmount >= 0) ? "{0:+000000000.000}" : "{0:000000000.000}", totalmVisaCreditAmount);
            writer.AppendFormat((totalmVisaDebitAmount >= 0) ? "{0:+000000000.000}" : "{0:000000000.000}", totalmVisaDebitAmount);

            writer.AppendFormat("{0:0000000000}", cardRecordsCount);
            writer.AppendFormat((totalCardCreditAmount >= 0) ? "{0:+000000000.000}" : "{0:000000000.000}", totalCardCreditAmount);
            writer.AppendFormat((totalCardDebitAmount >= 0) ? "{0:+000000000.000}" : "{0:000000000.000}", totalCardDebitAmount);

            return writer.ToString();
        }

        /// <summary>
        /// Service-mode step that runs before CreateDTFFile for each day. It applies the same
        /// ByDate gap rule as CreateDTFFile, then posts every transaction that has no AMS entry for
        /// that day to AMSService as a missing-transaction insert.
        /// </summary>
        private void CreateMissingAMSTxn(T requestParameter)
        {
            if (requestParameter.IsWindowsServices)
            {
                SettlementAudit lastSettlementInfo = SettlementAuditDBHelper.GetMaxSettlementAudit(requestParameter.BankId, (int)SettlementDetailLevel.Transaction);
                if (lastSettlementInfo != null && lastSettlementInfo.SettlementDate != null &&
                  (lastSettlementInfo.SettlementDate.Value.Date != requestParameter.ByDate.GetValueOrDefault().AddDays(-1)
                  && requestParameter.ByDate.GetValueOrDefault().AddDays(-1) > lastSettlementInfo.SettlementDate.Value.Date))
                {
                    (requestParameter as FetchMerchantSettlementReq).ByDate = lastSettlementInfo.SettlementDate.Value.AddDays(1);
                }
                else if (lastSettlementInfo == null && requestBank != null)
                {
                    (requestParameter as FetchMerchantSettlementReq).ByDate = requestBank.InsertionDate.Date;
                }
            }

            // Uses the same one-day window, starting at ByDate, that CreateDTFFile uses for its
            // transactions.
            var transactionMissing = TransactionDBHelper.GetTransactionMissingAtAMS(requestParameter.BankId, requestParameter.ByDate.Value, requestParameter.ByDate.Value.AddDays(1).AddTicks(-1));

            if (transactionMissing != null && transactionMissing.Any())
            {
                // Merchants not yet in bankMerchants are loaded in one query through an ID-column
                // DataTable, as in CreateDTFFile.
                var merchants = transactionMissing.Select(x => x.MerchantRefID).Distinct().Where(s => bankMerchants.All(x => x.MerchantRefId != s)).ToList();
                if (merchants.Count > 0)
                {
                    DataTable table = new DataTable("MerchantIDList");

                    table.Columns.Add("ID", typeof(long));
                    foreach (var merch in merchants)
                    {
                        long val = merch;
                        table.Rows.Add(val);
                    }

                    var merchantsList = MerchantDBHelper.GetMerchantByIDs(table, true);
                    if (merchantsList != null)
                    {
                        bankMerchants.AddRange(merchantsList);
                    }
                }

                foreach (var item in transactionMissing)
                {
                    // Each insert carries the original transaction id, type, amount, tip, fee and
                    // original create date. Only the merchant id, aggregator and bank are set on
                    // the merchant.
                    new AMSService().ExecuteOperation(new AMSReq
                    {
                        TransactionTypeId = item.TransactionTypeId,
                        OriginalTrxnId = item.TransactionID,
                        Merchant = new Merchant { MerchantRefId = item.MerchantRefID, AggregatorId = item.AggregatorId, BankId = item.BankId},
                        TipAmount = item.TipAmount.ToString(),
                        FeeAmount = item.FeeAmount.ToString(),
                        AmountTrxn = (long)item.AmountTrxn,
                        IsInsertMissingTxn = true,
                        TxnOriginalDate = item.CreateDate,
                        CurrencyID = Convert.ToInt32(SOLRANEXConstants.LYDCurrencyCode)
                    });
                }
            }
        }

        /// <summary>
        /// Formats one FB row into sBuilder and adds its net value to the overall totals and to the
        /// matching channel totals. It returns false, writing nothing and changing no total, when
        /// the transaction's DTF action code is negative. It also modifies trans itself: decrypted
        /// accounts, filled MDR fields, sign changes on top-up amounts and TotalTransactionAmount.
        /// In service mode it can update AMS, aggregator AMS and the transaction type.
        /// </summary>
        private bool BuildFBRec(StringBuilder sBuilder, long count, MerchantSettlementTransaction trans,
          ref decimal totalCreditAmount, ref decimal totalDebitAmount,
          ref long tahweelRecordsCount, ref decimal totalTahweelCreditAmount, ref decimal totalTahweelDebitAmount,
          ref long mVisaRecordsCount, ref decimal totalmVisaCreditAmount, ref decimal totalmVisaDebitAmount,
          ref long cardRecordsCount, ref decimal totalCardCreditAmount, ref decimal totalCardDebitAmount,
          List<FeesViewModel> feesSystem, bool isWindowsServices)
        {
            // Multiplier used to flip the sign of negative amounts.
            int net = -1;
            int transactionAction;
            // Fills the shared transaction-type cache when it is empty. GetMDR and the top-up
            // adjustment lookup rely on it being filled here.
            if (!(CacheManager.Instance.TransactionTypesList != null
              && CacheManager.Instance.TransactionTypesList.Any()))
            {
                CacheManager.Instance.TransactionTypesList = TransactionTypeLookupDBHelper.GetTransactionTypes();
            }
            var tran = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == trans.TxnTypeId);
            int transactionCode = trans.DTFTxnActionCode;
            // Refunds are debits; every other row starts as a credit. The top-up branch below can
            // change that.
            transactionAction = ((!trans.IsRefund) ? (int)TransactionActionLookup.Credit : (int)TransactionActionLookup.Debit);
            if (transactionCode < 0)
            {
                return false;
            }

            #region DTF Body
            var dtfBody = new DTFBody();

            // Holds the sequence number prepared by CreateDTFFile. AddDTFBody pads it with zeros
            // to 10 characters.
            dtfBody.Count = count.ToString();

            dtfBody.TransactionAction = ((TransactionAction)transactionAction).ToString();
            dtfBody.TransactionCode = transactionCode.ToString();
            var transactionNetworkId = tran.TransactionChannel;
            // Network identifier: "01" for Tahweel and "02" for mVisa. A card payment with a card
            // number gets "03" on a MeezaBackend host, otherwise "04" for numbers starting with 4
            // and "05" for numbers starting with 5. Every other case keeps "00".
            string transactionNetworkIdentifier = "00";
            if (transactionNetworkId == (int)TransactionChannel.Tahweel)
            {
                transactionNetworkIdentifier = "01";
            }
            else if (transactionNetworkId == (int)TransactionChannel.mVisa)
            {
                transactionNetworkIdentifier = "02";
            }
            else if (transactionNetworkId == (int)TransactionChannel.CardPayment && !string.IsNullOrWhiteSpace(trans.CardNo))
            {
                var host = hostsList.FirstOrDefault(x => x.HostRefId == trans.HostRefId);
                if (host != null && host.CommunicationMessageFormatId == (int)MessageFormat.MeezaBackend)
                {
                    transactionNetworkIdentifier = "03";
                }
                else
                {
                    if (trans.CardNo.StartsWith("4"))
                    {
                        transactionNetworkIdentifier = "04";
                    }
                    else if (trans.CardNo.StartsWith("5"))
                    {
                        transactionNetworkIdentifier = "05";
                    }
                }
            }
            dtfBody.TransactionNetworkIdentifier = transactionNetworkIdentifier;
            if (trans.MerchantAcquirerId == null)
            {
                trans.MerchantAcquirerId = string.Empty;
            }
            dtfBody.MerchantAcquirerId = trans.MerchantAcquirerId.PadLeftExact(50, ' ');
            // A null merchant id prints as "0". The "0" format rounds any fraction away.
            dtfBody.UPGMerchantId = (trans.MerchantId ?? (decimal)0).ToString("0").PadLeftExact(50, ' ');
            dtfBody.UPGTerminalId = string.Empty.PadLeftExact(16, ' ');
            // Merchant-generated top-ups keep a blank terminal id. All other types print the
            // terminal id.
            if (tran.TransactionTypeId != (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                dtfBody.UPGTerminalId = trans.TerminalId.ToString("0").PadLeftExact(16, ' ');
            }
            if (trans.TahweelMerchantID == null 
                && tran.TransactionTypeId == (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                trans.TahweelMerchantID = "";
            }
            // Null or whitespace Tahweel ids both become empty before padding, so the padding call
            // always gets a string.
            trans.TahweelMerchantID = string.IsNullOrWhiteSpace(trans.TahweelMerchantID) ? "" : trans.TahweelMerchantID;
            dtfBody.TahweelMerchantId = trans.TahweelMerchantID.PadLeftExact(14, ' ');

            if (!string.IsNullOrWhiteSpace(trans.MVisaAccountNumber)
                && tran.TransactionTypeId != (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                // The stored mVisa account is decrypted before it is written. Merchant-generated
                // top-ups and empty values get an empty field.
                trans.MVisaAccountNumber = RC4DataEncryption.DecryptData(trans.MVisaAccountNumber);
            }
            else
            {
                trans.MVisaAccountNumber = "";
            }

            dtfBody.MVisaAccountNumber = trans.MVisaAccountNumber.PadLeftExact(16, ' ');
            dtfBody.CategoryCodeId = (trans.CategoryCodeID ?? 0).ToString().PadLeftExact(4, ' ');
            // A branch code is printed only when there is a positive branch id and a non-blank
            // code.
            if (trans.MerchantBranchId != null
              && trans.MerchantBranchId > 0
              && !string.IsNullOrWhiteSpace(trans.MerchantBranchCode))
            {
                dtfBody.MerchantBranchCode = trans.MerchantBranchCode.PadLeftExact(50, ' ');
            }
            else
            {
                dtfBody.MerchantBranchCode = string.Empty.PadLeftExact(50, ' ');
            }
            if (tran.TransactionTypeId != (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                // Address, city and country joined with ", ". A null part leaves an empty slot
                // between the commas.
                string merchantLocation = string.Format("{0}, {1}, {2}", trans.MerchantAddress, trans.CityName, trans.CountryName);
                dtfBody.MerchantLocation = merchantLocation.PadLeftExact(60, ' ');
            }
            else
            {
                dtfBody.MerchantLocation = "".PadLeftExact(60, ' ');
            }
            if (!string.IsNullOrWhiteSpace(trans.MerchantFinancialAccount))
            {
                // Decrypted with RC4DataEncryption in the same way as the mVisa account, and
                // written back onto trans.
                trans.MerchantFinancialAccount = RC4DataEncryption.DecryptData(trans.MerchantFinancialAccount);
            }
            else
            {
                trans.MerchantFinancialAccount = "";
            }
            dtfBody.MerchantFinancialAccount = trans.MerchantFinancialAccount.PadLeftExact(28, ' ');

            if (trans.TerminalName == null
                 && tran.TransactionTypeId == (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                trans.TerminalName = "";
            }
            dtfBody.TerminalName = trans.TerminalName.PadLeftExact(100, ' ');
              
            if (trans.IsSVAAccount)
            {
                dtfBody.AccountType = "SVA".PadLeftExact(6, ' ');
            }
            else
            {
                dtfBody.AccountType = "BACC".PadLeftExact(6, ' ');
            }
            if (!string.IsNullOrWhiteSpace(trans.TransactionReference)
                && tran.TransactionTypeId != (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                // References longer than 300 characters are cut to 300; shorter ones are padded.
                dtfBody.TransactionReference = (trans.TransactionReference.Length > 300) ? trans.TransactionReference.Substring(0, 300) :
                  trans.TransactionReference.PadLeftExact(300, ' ');
            }
            else
            {
                dtfBody.TransactionReference = string.Empty.PadLeftExact(300, ' ');
            }

            // Amount divided by 1000 and formatted with seven integer and three decimal digits.
            // For example, 12500 becomes "0000012.500".
            dtfBody.TransactionAmount = string.Format("{0:0000000.000}", (trans.Amount ?? 0) / 1000);
            dtfBody.Currency = trans.Currency.PadLeftExact(3, ' ');
            string vasType = string.Empty;
            // Tip and fee together give "CON" plus their sum; fee alone gives "CON" plus the fee;
            // tip alone gives "TIP" plus the tip. For example, tip 500 and fee 1000 give
            // "CON0000001.500". Any other mix, including a negative part, leaves 14 spaces, the
            // same width as a filled value.
            if ((trans.TipAmount ?? 0) > 0 && (trans.FeeAmount ?? 0) > 0)
            {
                vasType = string.Format("{0}{1:0000000.000}", "CON", ((trans.TipAmount ?? 0) + (trans.FeeAmount ?? 0)) / 1000);
            }
            else if ((trans.FeeAmount ?? 0) > 0 && (trans.TipAmount ?? 0) == 0)
            {
                vasType = string.Format("{0}{1:0000000.000}", "CON", (trans.FeeAmount ?? 0) / 1000);
            }
            else if ((trans.TipAmount ?? 0) > 0 && (trans.FeeAmount ?? 0) == 0)
            {
                vasType = string.Format("{0}{1:0000000.000}", "TIP", ((trans.TipAmount ?? 0)) / 1000);
            }
            else
            {
                vasType = string.Empty.PadLeftExact(14, ' ');
            }
            dtfBody.TrasnactionTipFeeType = vasType;
            decimal? acqFees = 0;
            // A stored acquirer fee is used as is. Otherwise it is computed from the amount, bank
            // and type through TransactionManager.
            if (trans.AcqFees == null)
            {
                acqFees = GetAcquirerFees(feesSystem, trans.HostRefId, trans.AcqFees, trans.TxnTypeId, trans.Amount);
            }
            else
            {
                acqFees = trans.AcqFees;
            }
            // MDR is looked up only when the row has none. The fields go through locals because C#
            // cannot pass properties by ref, and the results are then copied back onto trans.
            if (trans.MDRCalculatedValue == null)
            {
                decimal? amount = trans.Amount;
                decimal? mdrCalculatedValue = trans.MDRCalculatedValue;
                string mdrCalculationMethod = trans.MDRCalculationMethod;
                decimal? mdrCalculatedRate = trans.MDRCalculatedRate;
                GetMDR(trans.TxnTypeId, trans.OriginalTxnId, trans.ID, trans.IsSettledByAggregator, trans.AggregatorId, trans.Date, acqFees,
                    ref amount, ref mdrCalculatedValue, ref mdrCalculationMethod, ref mdrCalculatedRate);
                trans.Amount = amount;
                trans.MDRCalculatedValue = mdrCalculatedValue;
                trans.MDRCalculationMethod = mdrCalculationMethod;
                trans.MDRCalculatedRate = mdrCalculatedRate;
            }            
            #region Change transaction FNS type
            // A top-up settlement with a negative amount is printed as a positive debit, with the
            // adjustment type's DTF code. For example, -20000 is printed as "0000020.000".
            if (trans.TxnTypeId == (int)TransactionTypeLookup.TopUpSettlement)
            {
                if (trans.Amount < 0)
                {
                    trans.Amount = trans.Amount * net;
                    transactionAction = (int)TransactionActionLookup.Debit;
                    dtfBody.TransactionAction = ((TransactionAction)transactionAction).ToString();
                    dtfBody.TransactionAmount = string.Format("{0:0000000.000}", (trans.Amount ?? 0) / 1000);
                    dtfBody.TransactionCode = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId ==
                      (int)TransactionTypeLookup.TopUpSettlementAdjusment).DTFTxnActionCode.ToString();
                    if (isWindowsServices)
                    {
                        // Service mode also stores the adjustment type on the transaction itself.
                        TransactionDBHelper.UpdateTransactionType(trans.ID, TransactionTypeLookup.TopUpSettlementAdjusment, 0);
                    }
                }
            }
            #endregion
            string mdrCaptureMethod = string.Empty;
            string mdrValues = string.Empty;
            string mdrPadding = string.Empty;
            bool mdrFound = false;

            if (tran.TransactionTypeId != (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                // MDR details are printed only when value, method and rate are all present, and
                // never for merchant-generated top-ups.
                if (trans.MDRCalculatedValue != null && !string.IsNullOrWhiteSpace(trans.MDRCalculationMethod)
                    && trans.MDRCalculatedRate != null)
                {
                    // The rate is written with six characters, such as "02.500".
                    mdrValues = string.Format("{0:00.000}", trans.MDRCalculatedRate.GetValueOrDefault());
                    decimal tempMdrValue = AmountConverter.ConvertFromPiaster(trans.MDRCalculatedValue.GetValueOrDefault(), (int)AmountConverter.Currency.Dinar);
                    if (tempMdrValue < 0)
                    {
                        // A negative MDR value is printed as positive.
                        tempMdrValue = tempMdrValue * net;
                    }

                    mdrPadding = string.Format("{0:0000000.000}", tempMdrValue);
                    mdrCaptureMethod = trans.MDRCalculationMethod.PadLeftExact(2, ' ');
                    mdrFound = true;
                }
            }
            if (tran.TransactionTypeId == (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                dtfBody.TransactionAmount = string.Format("{0:0000000.000}", (trans.Amount ?? 0) / 1000);
            }
            if (!mdrFound)
            {
                // The MDR field is always 19 characters: a 6-character rate, an 11-character value
                // and a 2-character method, or 19 spaces when no MDR is found.
                mdrPadding = string.Empty.PadLeftExact(19, ' ');
            }
            dtfBody.MDRValue = mdrValues + mdrPadding + mdrCaptureMethod;
            var txnHost = hostsList.FirstOrDefault(x => x.HostRefId == trans.HostRefId);
            // An AMS entry is updated only in service mode, and only when it exists, is not
            // settled and was created before today.
            AMSTransactions ams = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(trans.ID);
            if (ams != null && !ams.IsSettled && ams.CreateDateTime.GetValueOrDefault().Date < DateTime.Now.Date && isWindowsServices)
            {
                int index;
                MerchantDataDTF merchant = new MerchantDataDTF();
                // This lookup uses OriginalMerchantRefId, while the aggregator branch below uses
                // MerchantRefId.
                index = bankMerchants.FindIndex(s => s.MerchantRefId == trans.OriginalMerchantRefId);
                if (index == -1)
                {
                    merchant = MerchantDBHelper.GetMerchantDataDTF(trans.OriginalMerchantRefId, true);
                    bankMerchants.Add(merchant);
                }
                else
                {
                    merchant = bankMerchants[index];
                }
                // For a top-up turned into a debit, the amount is negative again at this point.
                // For example, -20000 was flipped to 20000 above and is sent here as -20000. The
                // request also carries the AMS entry's id, type and stored net so the entry is
                // updated rather than added.
                AMSReq amsReq = new AMSReq()
                {
                    OriginalTrxnId = trans.ID,
                    Merchant = new Merchant()
                    {
                        MerchantRefId = merchant.MerchantRefId,
                        MerchantName = merchant.MerchantName,
                        WalletAccountId = merchant.WalletAccountId,
                        AcquirerId = merchant.AcquirerId,
                        MerchantId = merchant.MerchantId,
                        CategoryCodeId = merchant.CategoryCodeId,
                        SettlementId = merchant.SettlementId,
                        IsSVAAccount = merchant.IsSVAAccount,
                        BankId = merchant.BankId,
                        AggregatorId = merchant.AggregatorId
                    },
                    TerminalID = Convert.ToString(trans.TerminalId),
                    AmountTrxn = trans.TxnTypeId == (int)TransactionTypeLookup.TopUpSettlement && transactionAction == (int)TransactionActionLookup.Debit ? (long)trans.Amount.Value * -1 : (long)trans.Amount.Value,
                    TipAmount = Convert.ToString(trans.TipAmount),
                    FeeAmount = Convert.ToString(trans.FeeAmount),
                    TransactionTypeId = ams.TransactionTypeId,
                    IsUpdate = true,
                    AMSTransactionId = ams.AMSTransactionId,
                    AMSTransactionNetAmount = ams.NetAmount,
                    MDRCalcValue = trans.MDRCalculatedValue,
                    CurrencyID = Convert.ToInt32(SOLRANEXConstants.LYDCurrencyCode)
                };
                if (txnHost != null)
                {
                    // The host's message format is copied onto the request only when the
                    // transaction's host is in hostsList.
                    amsReq.MessageFormat = (MessageFormat)txnHost.CommunicationMessageFormatId.Value;
                }
                new AMSService().ExecuteOperation(amsReq);

                if (trans.IsSettledByAggregator)
                {
                    // The task is waited on at once, so the aggregator AMS update finishes before
                    // the row is written. It reassigns the captured index and merchant variables.
                    Task.Factory.StartNew(() =>
                    {
                        AggAMSTransactions aggams = AggAMSTransactionsDBHelper.GetAggAMSTransactionByTxnId(trans.ID);
                        var aggamsObj = new AggregatorAMSService();
                        index = bankMerchants.FindIndex(s => s.MerchantRefId == trans.MerchantRefId);
                        if (index == -1)
                        {
                            merchant = MerchantDBHelper.GetMerchantDataDTF(trans.MerchantRefId.GetValueOrDefault(), true);
                            bankMerchants.Add(merchant);
                        }
                        else
                        {
                            merchant = bankMerchants[index];
                        }
                        AggAMSReq aggObj = new AggAMSReq()
                        {
                            OriginalTrxnId = trans.ID,
                            Merchant = new Merchant()
                            {
                                MerchantRefId = merchant.MerchantRefId,
                                MerchantName = merchant.MerchantName,
                                WalletAccountId = merchant.WalletAccountId,
                                AcquirerId = merchant.AcquirerId,
                                MerchantId = merchant.MerchantId,
                                CategoryCodeId = merchant.CategoryCodeId,
                                SettlementId = merchant.SettlementId,
                                IsSVAAccount = merchant.IsSVAAccount,
                                BankId = merchant.BankId,
                                AggregatorId = merchant.AggregatorId
                            },
                            TerminalID = Convert.ToString(trans.TerminalId),
                            AmountTrxn = trans.TxnTypeId == (int)TransactionTypeLookup.TopUpSettlement && transactionAction == (int)TransactionActionLookup.Debit ? (long)trans.Amount.Value * -1 : (long)trans.Amount.Value,
                            TipAmount = Convert.ToString(trans.TipAmount),
                            FeeAmount = Convert.ToString(trans.FeeAmount),
                            TransactionTypeId = aggams.TransactionTypeId,
                            IsUpdate = true,
                            AMSTransactionId = aggams.AMSTransactionId,
                            AMSTransactionNetAmount = aggams.NetAmount,
                            MDRCalcValue = trans.MDRCalculatedValue,
                        };
                        aggamsObj.ExecuteOperation(aggObj);
                    }).Wait();

                }

            }
            // The acquirer fee is shown after ConvertFromPiaster. A negative fee prints with a
            // leading minus sign.
            dtfBody.MerchFees = string.Format("{0:0000000.000}", AmountConverter.ConvertFromPiaster(acqFees ?? 0, (int)AmountConverter.Currency.Dinar));
            #region Add Reverse flag to TransactionAmount and Mark NetSettlement number as debit
            // Restores the negative sign on top-up debits so the net calculation sees the amount
            // as a debit.
            if (trans.TxnTypeId == (int)TransactionTypeLookup.TopUpSettlement && transactionAction == (int)TransactionActionLookup.Debit)
            {
                trans.Amount = trans.Amount * net;
            }
            #endregion

            // TransactionManager computes the net. Its result is converted for printing and
            // totals, and converted back into TotalTransactionAmount, which CreateDTFFile later
            // sums for the merchant's balance move.
            decimal? netSettlementAmount = CalcNetSettlement(trans.TxnTypeId, trans.Amount, trans.TipAmount,
                trans.FeeAmount, trans.MDRCalculatedValue, acqFees);
            netSettlementAmount = AmountConverter.ConvertFromPiaster((netSettlementAmount ?? 0), (int)AmountConverter.Currency.Dinar);
            trans.TotalTransactionAmount = AmountConverter.ConvertToPiaster(netSettlementAmount, (int)AmountConverter.Currency.Dinar);

            // Sign rules match the trailer, with seven integer digits. For example, 30 becomes
            // "+0000030.000".
            dtfBody.NetSettlementValue = string.Format(netSettlementAmount >= 0 ? "{0:+0000000.000}" : "{0:0000000.000}", netSettlementAmount);

            // Rows on any other channel count only toward the overall totals, not toward a channel
            // group.
            if (transactionNetworkId == (int)TransactionChannel.Tahweel)
            {
                CalculateTotal(ref tahweelRecordsCount, ref totalTahweelCreditAmount, ref totalTahweelDebitAmount, (TransactionAction)transactionAction, netSettlementAmount);
            }
            if (transactionNetworkId == (int)TransactionChannel.mVisa)
            {
                CalculateTotal(ref mVisaRecordsCount, ref totalmVisaCreditAmount, ref totalmVisaDebitAmount, (TransactionAction)transactionAction, netSettlementAmount);
            }
            if (transactionNetworkId == (int)TransactionChannel.CardPayment)
            {
                CalculateTotal(ref cardRecordsCount, ref totalCardCreditAmount, ref totalCardDebitAmount, (TransactionAction)transactionAction, netSettlementAmount);
            }

            // An action value of 1 adds to the overall credit total. Every other value, including
            // top-ups turned into debits, adds to the debit total.
            if (transactionAction == 1)
            {
                totalCreditAmount = totalCreditAmount + (netSettlementAmount ?? 0);
            }
            else
            {
                totalDebitAmount = totalDebitAmount + (netSettlementAmount ?? 0);
            }
            
            dtfBody.TrasnactionDateTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", trans.Date.GetValueOrDefault());
            if (tran.TransactionTypeId != (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                // Merchant-generated top-ups print a blank transaction id.
                dtfBody.TrasnactionUPGID = trans.ID.ToString().PadLeftExact(16, ' ');
            }
            else
            {
                dtfBody.TrasnactionUPGID = string.Empty.PadLeftExact(16, ' ');
            }

            if (trans.ExternalReceiptNo == null
                 && tran.TransactionTypeId == (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                trans.ExternalReceiptNo = string.Empty;
            }

            dtfBody.ExternalReceiptNo = trans.ExternalReceiptNo.PadLeftExact(36, ' ');
            // The payer account is the mobile number for Tahweel and the card number for mVisa and
            // card. Any other channel leaves it empty.
            string payerAccNumber = string.Empty;
            if (transactionNetworkId == (int)TransactionChannel.Tahweel)
            {
                payerAccNumber = trans.Mobile;
            }
            else if (transactionNetworkId == (int)TransactionChannel.mVisa ||
              transactionNetworkId == (int)TransactionChannel.CardPayment)
            {
                payerAccNumber = trans.CardNo;
            }

            if (payerAccNumber == null
                && tran.TransactionTypeId == (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                payerAccNumber = "";
            }

            dtfBody.PayerAccountNumber = payerAccNumber.PadLeftExact(34, ' ');

            if (trans.CardHolderName == null
                && tran.TransactionTypeId == (int)TransactionTypeLookup.MerchantGenerated_TopUpSettlement)
            {
                trans.CardHolderName = "";
            }

            trans.CardHolderName = string.IsNullOrWhiteSpace(trans.CardHolderName) ? "" : trans.CardHolderName;
            // Names over 30 characters are cut; whitespace-only names become blank.
            dtfBody.CardHolderName = (trans.CardHolderName.Length > 30) ? trans.CardHolderName.Substring(0, 30) : trans.CardHolderName.PadLeftExact(30, ' ');
            // The VAS fields are fixed: blanks, plus a zero service fee formatted as
            // "0000000.000".
            dtfBody.VASBillerId = string.Empty.PadLeftExact(32, ' ');
            dtfBody.VASServiceType = string.Empty.PadLeftExact(20, ' ');
            dtfBody.VASServiceFees = string.Format("{0:0000000.000}", 0);
            dtfBody.VASTransactionReference = string.Empty.PadLeftExact(50, ' ');

            // AddDTFBody adds the trailing line break, so each appended row ends its own line.
            sBuilder.Append(AddDTFBody(dtfBody));
            #endregion
            return true;
        }

        /// <summary>
        /// Adds the net to the group's credit total or debit total according to the action, and
        /// counts the row in either case. A null net adds 0.
        /// </summary>
        private static void CalculateTotal(ref long recordsCount, ref decimal totalCreditAmount, ref decimal totalDebitAmount,
          TransactionAction txnAction, decimal? netSettlementValue)
        {
            if (txnAction == TransactionAction.Credit)
            {
                totalCreditAmount = totalCreditAmount + (netSettlementValue ?? 0);
            }
            else
            {
                totalDebitAmount = totalDebitAmount + (netSettlementValue ?? 0);
            }

            recordsCount++;
        }

        /// <summary>
        /// The order of the appends below defines the FB column layout, so reordering them changes
        /// the file format. "FB" comes first and the last field ends the line.
        /// </summary>
        private StringBuilder AddDTFBody(DTFBody _dtfBody)
        {
            StringBuilder sbBody = new StringBuilder();
            sbBody.Append("FB");
            // The sequence number is padded with zeros to 10 characters, so row 7 prints as
            // "0000000007".
            sbBody.Append(_dtfBody.Count.PadLeftExact(10, '0'));
            sbBody.Append(_dtfBody.TransactionAction);
            sbBody.Append(_dtfBody.TransactionCode);
            sbBody.Append(_dtfBody.TransactionNetworkIdentifier);
            sbBody.Append(_dtfBody.MerchantAcquirerId);
            sbBody.Append(_dtfBody.UPGMerchantId);
            sbBody.Append(_dtfBody.UPGTerminalId);
            sbBody.Append(_dtfBody.TahweelMerchantId);
            sbBody.Append(_dtfBody.MVisaAccountNumber);
            sbBody.Append(_dtfBody.CategoryCodeId);
            sbBody.Append(_dtfBody.MerchantBranchCode);
            sbBody.Append(_dtfBody.MerchantLocation);
            sbBody.Append(_dtfBody.MerchantFinancialAccount);
            sbBody.Append(_dtfBody.TerminalName);
            sbBody.Append(_dtfBody.AccountType);
            sbBody.Append(_dtfBody.TransactionReference);
            sbBody.AppendFormat(_dtfBody.TransactionAmount);
            sbBody.Append(_dtfBody.Currency);
            sbBody.Append(_dtfBody.TrasnactionTipFeeType);
            sbBody.Append(_dtfBody.MDRValue);
            sbBody.Append(_dtfBody.MerchFees);
            sbBody.Append(_dtfBody.NetSettlementValue);
            sbBody.Append(_dtfBody.TrasnactionDateTime);
            sbBody.Append(_dtfBody.TrasnactionUPGID);
            sbBody.Append(_dtfBody.ExternalReceiptNo);
            sbBody.Append(_dtfBody.PayerAccountNumber);
            sbBody.Append(_dtfBody.CardHolderName);
            sbBody.Append(_dtfBody.VASBillerId);
            sbBody.Append(_dtfBody.VASServiceType);
            sbBody.Append(_dtfBody.VASServiceFees);
            sbBody.AppendLine(_dtfBody.VASTransactionReference);
            return sbBody;
        }

        /// <summary>
        /// A stored fee is returned as a decimal. Otherwise TransactionManager computes the
        /// acquirer fee from the amount, requestBank's id and the transaction type.
        /// </summary>
        private decimal? GetAcquirerFees(List<FeesViewModel> feesSystem, int? hostRefId,
          int? acqFees, int txnTypeId, decimal? amount)
        {
            if (acqFees.HasValue)
            {
                return (decimal)acqFees.Value;
            }
            else
            {
                return TransactionManager.GetAcquirerFees(amount.GetValueOrDefault(), requestBank.Id, txnTypeId, (int)FeesType.Acquirer);
            }
        }
        #region Get Net Settlement amount
        /// <summary>
        ///  NET = Amount-AQFees[Strict]-TipAmount-FeeAmount-AQMDRAmount
        /// </summary>
        private decimal? CalcNetSettlement(int txnTypeId, decimal? amount, decimal? tipAmount,
          decimal? feeAmount, decimal? mDRCalculatedValue, decimal? acqFees)
        {
            // TransactionManager expects the acquirer fees before the MDR value, the reverse of
            // this wrapper's parameter order. Keep that order when editing the call.
            return TransactionManager.CalcNetSettlement(txnTypeId, amount.GetValueOrDefault(), tipAmount, feeAmount, acqFees, mDRCalculatedValue, requestBank.Id);
        }
        #endregion

        #region GetaMDR


        /// <summary>
        /// Fills the amount and MDR outputs for one transaction, and for past-dated rows other than
        /// types 7 and 8 saves the MDR details in the background. BuildFBRec calls it only when
        /// MDRCalculatedValue is null.
        /// </summary>
        private void GetMDR(int txnTypeId, long? originalTxnId, long transId, bool isSettledByAggregator, int? aggregatorId,
          DateTime? txnDate, decimal? acqFees, ref decimal? amount, ref decimal? mDRCalculatedValue, ref string mDRCalculationMethod,
          ref decimal? mDRCalculatedRate)
        {
            TransactionMDRInformation _MDRInfo = new TransactionMDRInformation();

            // For type 998, the amount becomes the refund MDR value minus the original's, both
            // read for the original transaction id. The MDR outputs are not assigned, so they stay
            // null and BuildFBRec prints blank MDR.
            if (txnTypeId == 998)
            {
                var txn = TransactionDBHelper.GetTransaction(originalTxnId.GetValueOrDefault());
                var _MDRInfoOrigin = TransactionDBHelper.GetTransactionMDRInformation(originalTxnId.GetValueOrDefault(), txn.AggregatorId);
                var _MDRInfoRefund = TransactionDBHelper.GetTransactionMDRInformation(originalTxnId.GetValueOrDefault(), null);
                amount = _MDRInfoRefund.MDRCalculateValue - _MDRInfoOrigin.MDRCalculateValue;
                _MDRInfo = _MDRInfoOrigin;
                // The saved record is the original's MDR information with its calculated value set
                // to 0.
                _MDRInfo.MDRCalculateValue = 0;
            }
            else
            {
                var txnType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(s => s.TransactionTypeId ==
                  txnTypeId);
                // Aggregator-settled rows read MDR information with the aggregator id; all others
                // pass null.
                _MDRInfo = TransactionDBHelper.GetTransactionMDRInformation(transId, isSettledByAggregator ? aggregatorId
                  : (int?)null);
                if (_MDRInfo != null)
                {
                    _MDRInfo.AcqFees = acqFees;
                }
                // The MDR outputs are filled only for a positive calculated value or for a refund
                // type. A zero MDR on a non-refund stays null.
                if (_MDRInfo != null
                && (_MDRInfo.MDRCalculateValue > 0
                    || txnType.IsRefund))
                {
                    mDRCalculatedValue = _MDRInfo.MDRCalculateValue;
                    mDRCalculationMethod = _MDRInfo.MDRCalculationMethod;
                    mDRCalculatedRate = _MDRInfo.MDRValue;
                }
            }
            #region Save mdr information
            if (txnDate.GetValueOrDefault().Date < DateTime.Now.Date 
                && txnTypeId != 7 && txnTypeId != 8)
            {
                // Started without waiting. It captures _MDRInfo, so the record it saves holds
                // whatever that object contains when the task runs.
                Task.Factory.StartNew(() =>
                {
                    SaveTransactionMDR(_MDRInfo, transId);
                });
            }
            #endregion
        }

        /// <summary>
        /// Copies the MDR information into a TransactionMDR for the given transaction and saves it.
        /// </summary>
        private void SaveTransactionMDR(TransactionMDRInformation _MDRInfo, long transactionId)
        {
            var transactionMDR = new TransactionMDR();
            transactionMDR.TransactionId = transactionId;
            transactionMDR.MDRValue = _MDRInfo.MDRValue;
            transactionMDR.MDRCalculationMethod = _MDRInfo.MDRCalculationMethod;
            transactionMDR.CalculatedValue = _MDRInfo.MDRCalculateValue;
            // With an explicit template id, the BIN, date and amount ranges and the Tahweel scheme
            // are saved along with the limits. Without one, only the limits and flat value are
            // kept.
            if (_MDRInfo.MerchantMDRExpTemplateId.HasValue)
            {
                transactionMDR.BinFrom = _MDRInfo.BinFrom;
                transactionMDR.BinTo = _MDRInfo.BinTo;
                transactionMDR.DateFrom = _MDRInfo.DateFrom;
                transactionMDR.DateTo = _MDRInfo.DateTo;
                transactionMDR.AmountFrom = _MDRInfo.AmountFrom;
                transactionMDR.AmountTo = _MDRInfo.AmountTo;
                transactionMDR.MaxMDRLimits = _MDRInfo.MaxMDRLimits;
                transactionMDR.MinMDRLimits = _MDRInfo.MinMDRLimits;
                transactionMDR.MDRFlat = _MDRInfo.MDRFlat;
                transactionMDR.TahweelScheme = _MDRInfo.TahweelScheme;
            }
            else
            {
                transactionMDR.MaxMDRLimits = _MDRInfo.MaxMDRLimits;
                transactionMDR.MinMDRLimits = _MDRInfo.MinMDRLimits;
                transactionMDR.MDRFlat = _MDRInfo.MDRFlat;
            }
            transactionMDR.AcqFees = _MDRInfo.AcqFees;
            TransactionMDRHelper.SaveTransactionMDR(transactionMDR);
        }

        #endregion

        #region Get DTF Summary
        /// <summary>
        /// Builds one summary line per distinct merchant in the day's rows. It reads the MDR and
        /// amount values BuildFBRec left on each row, so it must run after the FB loop. It also
        /// overwrites each row's AcqFees with a non-negative whole number.
        /// </summary>
        private string DTFSummary(List<MerchantSettlementTransaction> transactions)
        {
            StringBuilder writer = new StringBuilder();

            long recordsCount = 0;
            // A deferred query; it is enumerated here for the missing-merchant check and again in
            // the loop below.
            var merchantRefIds = transactions.Select(x => x.MerchantRefId).Distinct();
            var merchants = merchantRefIds.Where(s => bankMerchants.All(x => x.MerchantRefId != s)).ToList();
            if (merchants.Count > 0)
            {
                DataTable table = new DataTable("MerchantIDList");

                table.Columns.Add("ID", typeof(long));
                foreach (var merch in merchants)
                {
                    long val = merch.Value;
                    table.Rows.Add(val);
                }

                var merchantsList = MerchantDBHelper.GetMerchantByIDs(table, true);
                if (merchantsList != null)
                {
                    bankMerchants.AddRange(merchantsList);
                }
            }

            // Fills the shared category cache when it is empty, because each line prints the
            // merchant category name.
            if (!(CacheManager.Instance.MerchantCategoryCodeList != null
              && CacheManager.Instance.MerchantCategoryCodeList.Any()))
            {
                CacheManager.Instance.MerchantCategoryCodeList = MerchantCategoryCodeDBHelper.GetAllMerchantCategoryCodes();
            }
            foreach (var merchantRefId in merchantRefIds)
            {
                recordsCount++;
                var merchant = bankMerchants.FirstOrDefault(x => x.MerchantRefId == merchantRefId);
                var merchantTransactions = transactions.Where(x => x.MerchantRefId == merchantRefId);
                decimal netSettlementAmount = 0;
                foreach (var trans in merchantTransactions)
                {
                    var acq_fees = GetAcquirerFees(feesSystem, trans.HostRefId, trans.AcqFees, trans.TxnTypeId, trans.Amount);
                    // The fee is rounded to an int and made non-negative. For example, -150 is
                    // stored as 150, and the later acquirer total reads this stored value.
                    trans.AcqFees = (Convert.ToInt32(acq_fees) > 0) ? Convert.ToInt32(acq_fees) : Convert.ToInt32(acq_fees) * -1;
                    // The net is recomputed from the row fields rather than taken from
                    // TotalTransactionAmount, with the non-negative acquirer fee.
                    netSettlementAmount = netSettlementAmount + CalcNetSettlement(trans.TxnTypeId, trans.Amount,
                        trans.TipAmount, trans.FeeAmount, trans.MDRCalculatedValue, (int)trans.AcqFees).GetValueOrDefault();
                }
                netSettlementAmount = AmountConverter.ConvertFromPiaster(netSettlementAmount, (int)AmountConverter.Currency.Dinar);

                writer.Append("FB");
                // The summary number is padded with zeros to 10 characters.
                writer.Append(recordsCount.ToString().PadLeft(10, '0'));

                writer.Append(merchant.AcquirerId.PadLeftExact(50, ' '));
                writer.Append(merchant.MerchantId.ToString().PadLeftExact(50, ' '));
                writer.Append(merchant.CategoryCodeId.GetValueOrDefault().ToString().PadLeftExact(4, ' '));
                writer.Append(CacheManager.Instance.MerchantCategoryCodeList.FirstOrDefault(x => x.Id == merchant.CategoryCodeId).CatName.PadLeftExact(100, ' '));
                MerchantSettlement merchSettlement = merchant.SettlementId > 0 ?
                  MerchantSettlementDBHelper.GetMerchantSettlement(merchant.SettlementId.GetValueOrDefault()) : null;
                string merchAccountNumber = string.Empty;
                if (merchSettlement != null && !string.IsNullOrEmpty(merchSettlement.SettBankAccNumber))
                {
                    // The settlement bank account is decrypted and right-aligned in 28 characters.
                    // Merchants without a settlement account get 28 spaces.
                    writer.Append(RC4DataEncryption.DecryptData(merchSettlement.SettBankAccNumber).PadLeft(28));
                }
                else
                {
                    writer.Append(merchAccountNumber.PadLeft(28));
                }

                var accType = merchant.IsSVAAccount ? "SVA" : "BACC";
                writer.Append(accType.PadLeftExact(6, ' '));

                // Every group has at least one row because its keys come from the same list, so
                // the first row supplies the currency.
                writer.Append(merchantTransactions.FirstOrDefault().Currency);

                // Sums each row's amount through SumTotalNet with tip and fee passed as zero, then
                // converts the sum.
                var totalAmount = AmountConverter.ConvertFromPiaster(merchantTransactions.Sum(t => TransactionTypeUtility.SumTotalNet(t.Amount, 0, 0, t.TxnTypeId, t.ResponseCode, t.IsRefund)), (int)AmountConverter.Currency.Dinar);

                // The two-section format writes "+" for zero and positive values and "-" for
                // negative ones. For example, 12.5 becomes "+0000012.500" and -3 becomes
                // "-0000003.000".
                var sTotalAmount = string.Format("{0:+0000000.000;-0000000.000}", totalAmount);

                writer.Append(sTotalAmount);

                // The transaction count is padded with zeros to 13 characters.
                writer.Append(merchantTransactions.Count().ToString().PadLeft(13, '0'));

                // Only positive tips are summed. Fees follow the same rule below.
                var tipAmount = AmountConverter.ConvertFromPiaster(merchantTransactions.Where(x => x.TipAmount > 0).Sum(s => s.TipAmount ?? 0), (int)AmountConverter.Currency.Dinar);

                var sTipAmount = string.Format("{0:+0000000.000;-0000000.000}", tipAmount);

                writer.Append(sTipAmount);

                var feeAmount = AmountConverter.ConvertFromPiaster(merchantTransactions.Where(x => x.FeeAmount > 0).Sum(s => s.FeeAmount ?? 0), (int)AmountConverter.Currency.Dinar);

                var sFeeAmount = string.Format("{0:+0000000.000;-0000000.000}", feeAmount);

                writer.Append(sFeeAmount);

                var mdrAmount = AmountConverter.ConvertFromPiaster(merchantTransactions.Sum(x => x.MDRCalculatedValue ?? 0), (int)AmountConverter.Currency.Dinar);

                var sMdrAmount = string.Format("{0:+0000000.000;-0000000.000}", mdrAmount);

                writer.Append(sMdrAmount);

                var acqAmount = AmountConverter.ConvertFromPiaster(merchantTransactions.Sum(x => (decimal?)x.AcqFees ?? 0), (int)AmountConverter.Currency.Dinar);

                var sAcqAmount = string.Format("{0:+0000000.000;-0000000.000}", acqAmount);

                writer.Append(sAcqAmount);

                var sNetSettlementAmount = string.Format("{0:+0000000.000;-0000000.000}", netSettlementAmount);
                writer.Append(sNetSettlementAmount);

                // Each line ends with the generation time as yyyyMMddHHmmss.
                writer.AppendLine(DateTime.Now.ToString("yyyyMMddHHmmss"));
            }
            return writer.ToString();
        }
        #endregion
        #endregion

        /// <summary>
        /// Holds one FB row's fields as already formatted strings. BuildFBRec fills them and
        /// AddDTFBody concatenates them in a fixed order.
        /// </summary>
        private class DTFBody
        {
            public string Count { get; set; }
            public string TransactionAction { get; set; }
            public string TransactionCode { get; set; }
            public string TransactionNetworkIdentifier { get; set; }
            public string MerchantAcquirerId { get; set; }
            public string UPGMerchantId { get; set; }
            public string UPGTerminalId { get; set; }
            public string TahweelMerchantId { get; set; }
            public string MVisaAccountNumber { get; set; }
            public string CategoryCodeId { get; set; }
            public string MerchantBranchCode { get; set; }
            public string MerchantLocation { get; set; }
            public string MerchantFinancialAccount { get; set; }
            public string TerminalName { get; set; }
            public string AccountType { get; set; }
            public string TransactionReference { get; set; }
            public string TransactionAmount { get; set; }
            public string Currency { get; set; }
            public string TrasnactionTipFeeType { get; set; }
            public string MDRValue { get; set; }
            public string MerchFees { get; set; }
            public string NetSettlementValue { get; set; }
            public string TrasnactionDateTime { get; set; }
            public string TrasnactionUPGID { get; set; }
            public string ExternalReceiptNo { get; set; }
            public string PayerAccountNumber { get; set; }
            public string CardHolderName { get; set; }
            public string VASBillerId { get; set; }
            public string VASServiceType { get; set; }
            public string VASServiceFees { get; set; }
            public string VASTransactionReference { get; set; }
        }
    }
}
